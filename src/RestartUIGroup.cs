/*
 * Each time the group is enabled, it waits 3 seconds of scaled time and then opens the record
 * panel. Restart destroys the object referenced by old and instantiates GameManager.newScene as
 * the first sibling. It then makes that object the AssassinateRoot, under which spawned killers
 * and armies are parented.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartUIGroup : MonoBehaviour
{
   public GameObject old;

    public void OnEnable()
    {
        StartCoroutine(waitOver());
    }

    public IEnumerator waitOver()
    {
        yield return new WaitForSeconds(3f);
        UIManager.ins.GetPanel<RecordTipPanel>().OnEnter();
    }

    public void OnRestartButtonDown()
    {
       Destroy(old);
       GameObject newObj = Instantiate(GameManager.Instance.newScene);
       newObj.transform.SetAsFirstSibling(); 
       GameManager.Instance.AssassinateRoot = newObj;
    }
}
