/*
 * Moves an object from a start point to an end point along a path that is different each time.
 * Each axis blends two animation curves with a random weight chosen once per flight. At the end
 * the object snaps to the target, plays its audio clip and, if set to, destroys itself once the
 * clip has had time to play. LevelOutOfTimePopup uses it for flying coins.
 */
using System.Collections;
using UnityEngine;

//Moves a UI element along a randomised curve between two points
public class RectTranslate : MonoBehaviour
{
    public float errorX;
    public AnimationCurve extreme1;
    public AnimationCurve extreme2;
    public bool deathOnComplete = true;
    public float StartWait = 0.4f;

    private void OnEnable()
    {
        // The audio source is enabled only when sound volume counts as on (above 0.5), matching
        // the settings popup's threshold.
        GetComponent<AudioSource>().enabled = GameBase.UserPrefs.soundVolume > 0.5f;
    }

    void Sound()
    {
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }

    public void StartMovement(Vector2 startPos, Vector2 endPos, float movementSpeed)
    {
        // errorX shifts both the start and the end horizontally by the same amount, so the whole
        // path is offset.
        StartCoroutine(Move(startPos.x + errorX, startPos.y, endPos.x + errorX, endPos.y, movementSpeed));
    }

    IEnumerator Move(float startX, float startY, float endX, float endY, float movementSpeed)
    {
        float t = 0f;
        // Chosen once per flight, so each object keeps a single path, while different objects take
        // different paths.
        float randX = Random.Range(0f, 1f);
        float randY = Random.Range(0f, 1f);

        while (t < 1f)
        {
            t += Time.deltaTime * movementSpeed;
            // The curve values are used as interpolation fractions; for example, with randX 0.25,
            // extreme1 0.4 and extreme2 0.8 the fraction is 0.5, placing x halfway between start
            // and end. Progress t grows by movementSpeed per second, so speed 2 finishes in about
            // 0.5 seconds.
            float x = Mathf.Lerp(startX, endX, Mathf.Lerp(extreme1.Evaluate(t), extreme2.Evaluate(t), randX));
            float y = Mathf.Lerp(startY, endY, Mathf.Lerp(extreme1.Evaluate(t), extreme2.Evaluate(t), randY));
            transform.position = new Vector2(x, y);
            yield return null;
        }

        // The last step can push t past 1, so the position is set directly to make the object end
        // exactly on the target.
        transform.position = new Vector2(endX, endY);
        Sound();

        if (deathOnComplete)
        {
            // Destruction waits the clip's length so the landing sound is not cut off.
            Destroy(gameObject, GetComponent<AudioSource>().clip.length);
        }
    }
}
