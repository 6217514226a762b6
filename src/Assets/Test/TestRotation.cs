using UnityEngine;
namespace Assets.Test
{
    public class TestRotation : MonoBehaviour
    {       
        // Use this for initialization
        void Start()
        {
            // Turns the object 30 degrees about its local Y axis once, when it starts.
            transform.localRotation = Quaternion.Euler(0, 30, 0);

        }
        // Update is called once per frame
        void Update()
        {

        }
    }
}
