using UnityEngine;

public class Enemy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void TakeDamage()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("colliding");
        // Any trigger tagged SwordCollider destroys the enemy in one hit.
        if (col.CompareTag("SwordCollider"))
        {
            Debug.Log("ouch");
            TakeDamage();
        }
    }
}
