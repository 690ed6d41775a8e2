using UnityEngine;

public class GiveLerp : MonoBehaviour {

    public Transform target;
    public bool CanMove;

    float time = 0.5f;

    void start()
    {
        InvokeRepeating("trueFunc", 0f, 1f); //call trueFunc after 0s and repeat every 1s
    }
    // Update is called once per frame
    void Update() {
        if(time>=0)
        {
            time -= Time.deltaTime;
        }
        else {
            // Each frame covers a deltaTime*2 share of the remaining gap, easing in without exact
            // arrival.
            transform.position = Vector2.Lerp(transform.position, target.position, Time.deltaTime * 2);
        }
    }
}
