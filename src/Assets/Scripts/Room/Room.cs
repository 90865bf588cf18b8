using UnityEngine;

public class Room : MonoBehaviour
{
    /// <summary>
    /// Grid position, 0 to 3 on each axis, with y growing downward. RoomManager indexes its path
    /// matrix with it.
    /// </summary>
    public int idX;
    public int idY;

    public GameObject doorTop;
    public GameObject doorBottom;
    public GameObject doorLeft;
    public GameObject doorRight;
    public GameObject goat;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetupDoors()
    {

    }
}
