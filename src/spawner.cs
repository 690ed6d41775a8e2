/*
 * Spawns 25 copies of a prefab at random offsets around this object, one every 0.04 seconds, each
 * placed under this object's parent and given the shared target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spawner : MonoBehaviour {
    public GameObject obj;
    GameObject spawned;
    public Transform target;

    bool flag=true;
    Vector2 GeneratedPosition()
    {
        // Integer Range excludes the max, so x spans -58 to 89.
        int x = Random.Range(-58, 90);
        int y = Random.Range(10, 90);

        return new Vector3(x, y);
    }
    // Use this for initialization
    void Start() {
        StartCoroutine(waitAndSpawn());
    }
    IEnumerator waitAndSpawn()
    {
        for (int i = 0; i < 25; i++) {
            // Each call draws fresh values, so x and y come from separate draws.
            var pos = new Vector2(transform.position.x + GeneratedPosition().x, transform.position.y + GeneratedPosition().y);

            spawned = Instantiate(obj, pos, Quaternion.identity);
            spawned.transform.SetParent(transform.parent);

            spawned.GetComponent<GiveLerp>().target = target;
           yield return new WaitForSeconds(0.04f);//wait 0.04 seconds before spawning another 
        }
    }

    IEnumerator ShrinkSpawned()
    {
        float timeToStart = Time.time;
        while (target.localScale.x != 0.1f)
        {
            //scale from 2 to 0.1 with speed 5
            float scale = Mathf.Lerp(2, 0.1f, (Time.time - timeToStart) * 5);
            spawned.transform.localScale = new Vector3(scale, scale, 1f);
            yield return null;
        }
        print("Reached the target.");
    }

}
