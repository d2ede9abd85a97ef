/*
 * Decides when the truck's four wheels are all inside this trigger zone at once. The trigger
 * callbacks keep one flag per wheel tag, and Update acts on the frame that all four are set. When
 * collid is assigned, it freezes the truck and starts the male and female walkers; otherwise it
 * freezes the truck and marks the level won through GameManager. In both cases the main camera
 * leaves its follow scripts until waitfor, ten seconds later, hides the markers, shows drop and
 * releases the truck.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class collion : MonoBehaviour
{
    GameObject playerTrcuk;
    GameObject female;
    GameObject mainCamera;
    GameObject[] maless;
    bool iscolliding;
    GameObject[] wheelcheck;
    bool fr, fl, rr, rl;
    int counter1;
    public GameObject collid;
    public GameObject iswin;
    public GameObject drop;
    /// <summary>
    /// Start replaces any value set in the Inspector with the transform of the object tagged
    /// "lerppos".
    /// </summary>
    public Transform lerpPos;
    // Start is called before the first frame update
    void Start()
    {

        // FindGameObjectWithTag returns null when no active object has the tag, which the null
        // check in Update allows for.
        female = GameObject.FindGameObjectWithTag("female");
        lerpPos = GameObject.FindGameObjectWithTag("lerppos").transform;

        counter1 = 0;
        playerTrcuk = GameObject.FindGameObjectWithTag("Player");
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        wheelcheck = GameObject.FindGameObjectsWithTag("Wheel");
        maless = GameObject.FindGameObjectsWithTag("male");
    }

    // Update is called once per frame
    void Update()
    {
        // All four flags must be set together: OnTriggerExit clears a wheel's flag when it leaves,
        // so a wheel that has left does not count.
        if (fr && fl && rr && rl)
        {
            iswin.SetActive(true);

            // collid picks the outcome: with it, the walkers move; without it, GameManager's win
            // branch runs.
            if (collid != null)
            {
                collid.SetActive(true);
                playerTrcuk.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                foreach (GameObject gameObj in maless)
                {
                    // Entries can be destroyed after Start collected them, and destroyed objects
                    // compare equal to null in Unity.
                    if (gameObj != null)
                    {
                        gameObj.gameObject.GetComponent<Animation>().Play("maleWalk", PlayMode.StopAll);
                        gameObj.gameObject.GetComponent<movetoward>().enabled = true;
                    }
                }
                if (female != null)
                {
                    female.GetComponent<Animation>().Play("walk", PlayMode.StopAll);
                    female.GetComponent<movetoward>().enabled = true;
                }
            }
            else
            {
                playerTrcuk.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
                GameManager._instance.iswin = true;
            }
            // Clearing the flags makes this block run on one frame only. A wheel sets them again only
            // when it enters the zone once more.
            rr = false;
            rl = false;
            fr = false;
            fl = false;
             mainCamera.GetComponent<RCC_Camera>().enabled = false;
             mainCamera.GetComponent<CameraAngles>().enabled = false;



            // Runs on one frame only, so the camera moves a single step. With a deltaTime of 0.02,
            // the factor is 0.1, which moves it 10% of the way to lerpPos.
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, lerpPos.position, Time.deltaTime * 5f);
            mainCamera.transform.LookAt(playerTrcuk.transform.position);
            // Called in both branches, so the truck is released after 10 s even when the level was
            // won.
            Invoke("waitfor", 10);
        }
    }
    /// <summary>
    /// Enter rather than Stay, so a car that stays in the zone does not rerun the win every step.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag =="rr")
        {
            rr = true;
        }
        if (other.gameObject.tag == "rl")
        {
            rl = true;
        }
        if (other.gameObject.tag == "fl")
        {
            fl = true;
        }
        if (other.gameObject.tag == "fr")
        {
            fr = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "rr")
        {
            rr = false;
        }
        if (other.gameObject.tag == "rl")
        {
            rl = false;
        }
        if (other.gameObject.tag == "fl")
        {
            fl = false;
        }
        if (other.gameObject.tag == "fr")
        {
            fr = false;
        }
    }
    /// <summary>
    /// Undoes the freeze and the camera change from Update. collid is checked again because it may
    /// be unassigned.
    /// </summary>
    void waitfor()
    {
        if (collid != null)
        {
            collid.SetActive(false);
        }
        iswin.gameObject.SetActive(false);
        drop.gameObject.SetActive(true);
        playerTrcuk.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        mainCamera.GetComponent<RCC_Camera>().enabled = true;
        mainCamera.GetComponent<CameraAngles>().enabled = true;
    }

}
