using UnityEngine;

public class Door : MonoBehaviour
{
    /// <summary>
    /// Expect a unit step on one axis, where positive changeY leads to the room below. RoomManager
    /// repositions the character only for ±1.
    /// </summary>
    public int changeX;
    public int changeY;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeRoom()
    {
        RoomManager.instance.ChangeRoom(changeX, changeY);
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("Door colliding");
        if (collision.gameObject.CompareTag("Player"))
        {
            RoomManager.instance.ChangeRoom(changeX, changeY);
        }
    }
}
