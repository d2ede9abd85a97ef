using UnityEngine;

/// <summary>
/// Walk-in: enabled on each person by the parking zone, walks the person to the player's car.
/// </summary>
public class movetoward : MonoBehaviour
{
    public float speed = 1.5f;
    GameObject playerTrcuk;
    void Start()
    {
        playerTrcuk = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, playerTrcuk.transform.position, speed * Time.deltaTime);
    }
}
