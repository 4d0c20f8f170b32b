/*
 * Reuses score-text objects instead of creating a new one for each score. Awake gathers the
 * existing children into an inactive pool. SetScoreText takes the last pooled object, or
 * instantiates originalPrefab when the pool is empty, and ReturnToPool puts an object back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreTextPoolManager : MonoBehaviour
{

    public GameObject originalPrefab;
    public static ScoreTextPoolManager poolManager;
    private List<ScoreTextScript> pool;
    // Use this for initialization
    void Awake()
    {
        poolManager = this;
        pool = new List<ScoreTextScript>();
        // Walks the children from last to first, so the first child ends at the end of the list
        // and is handed out first.
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            pool.Add(transform.GetChild(i).gameObject.GetComponent<ScoreTextScript>());
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetScoreText(Vector2 position, Color color, int value)
    {
        ScoreTextScript result;
        if (pool.Count > 0)
        {
            result = pool[pool.Count - 1];
            result.gameObject.SetActive(true);
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            result = ((GameObject)Instantiate(originalPrefab)).GetComponent<ScoreTextScript>();
        }
        result.Play(position, color, value);
    }

    public void ReturnToPool(ScoreTextScript obj)
    {
        pool.Add(obj);
        // Moves the object to (-50,-50,-50) before deactivating it.
        obj.transform.position = Vector3.one * -50;
        obj.gameObject.SetActive(false);
    }
}
