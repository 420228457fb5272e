/*
 * Spawns a timed shower of image objects under a spawn point and clears them later. Play starts a
 * coroutine that creates numberOfYarl copies of spawnPrefab, one every 0.1 seconds, and at the
 * same moment plays jpTransitionSfx through the Room5300AudioManager found in Awake. DestroyPrefab
 * removes every child of the spawn point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ValbeTia;
using ValbeTia.SlotMachine.Sound;

public class JackpotTransition5300 : MonoBehaviour
{
    [SerializeField] private GameObject spawnPoint;

    [SerializeField] private GameObject spawnPrefab;

    [Range(20, 40)]
    [SerializeField] private int numberOfYarl;

    [SerializeField] private Sprite[] yarlSprite;

    public AudioClip jpTransitionSfx;

    Room5300AudioManager audioManager5300;

    void Awake() 
    {
        audioManager5300 = FindObjectOfType(typeof(Room5300AudioManager)) as Room5300AudioManager;
    }

    IEnumerator CreatePrefab()
    {
        for (int i = 0; i < numberOfYarl; i++)
        {
            GameObject _gameObject = Instantiate(spawnPrefab, spawnPoint.transform);
            // Integer Random.Range excludes its upper bound, so x runs from -600 to 599 local
            // units, while y copies the spawn point's own local y.
            _gameObject.transform.localPosition = new Vector2(Random.Range(-600, 600), spawnPoint.transform.localPosition.y);
            _gameObject.transform.localScale = Vector2.one;
            _gameObject.GetComponent<Image>().sprite = yarlSprite[Random.Range(0,4)];
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void Play()
    {
        StartCoroutine(CreatePrefab());
        audioManager5300.PlaySfx(jpTransitionSfx, null, false);
    }

    public void DestroyPrefab()
    {
        foreach (Transform item in spawnPoint.transform)
        {
            Destroy(item.gameObject) ;
        }
    }
}
