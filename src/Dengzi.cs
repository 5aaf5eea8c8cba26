using UnityEngine;

public class Dengzi : MonoBehaviour
{

    public Transform tran;
    // Use this for initialization
    void Start()
    {
        tran = GvrViewer.Instance.transform.Find("Head");
    }

    // Update is called once per frame
    void Update()
    {
        if (tran != null)
        {
            transform.localEulerAngles = new Vector3(270, tran.localEulerAngles.y, 0);
        }
        transform.position = new Vector3(0, -0.62f, -22);



    }
}
