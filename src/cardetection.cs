using UnityEngine;

/// <summary>
/// Player-side trigger: collecting rings and touching fail zones.
/// </summary>
public class cardetection : MonoBehaviour
{
    GameObject playerTrcuk;
    GameObject female;
    GameObject[] maless;
    GameObject mainCamera;
    bool iscolliding;
    // Start is called before the first frame update
    void Start()
    {
        playerTrcuk = GameObject.FindGameObjectWithTag("Player");
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    // Update is called once per frame
    void Update()
    {
        if(iscolliding)
        {
            mainCamera.transform.RotateAround(playerTrcuk.transform.position, Vector3.up, Time.deltaTime * 5f);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Ring")
        {
            print("collect");
            // Each ring is worth 50 points, added straight to the saved score.
            PlayerPrefs.SetInt("Winscore", PlayerPrefs.GetInt("Winscore") + 50);
            // Untagged at once, as Destroy waits for the frame's end, so another of the car's
            // colliders in the same step does not count it twice.
            other.gameObject.tag = "Untagged";
            Destroy(other.gameObject);
        }
            if(other.gameObject.tag == "isfailed")
        {
            GameManager._instance.isfailed = true;
        }
    }


}
