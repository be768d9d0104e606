/*
 * Plays a short jail vignette for a caught controller. Show saves the camera position and freezes
 * movement. It then centres the scene on the camera's x, activates the prefab matching the
 * controller, and glides the camera there. After 3 seconds, Hide glides the camera back. The
 * MoveCamera coroutine turns CameraMove off while it runs. On the return trip it restores movement
 * and operation, then hands off to whichever king is present. OnEnable randomises the skeleton
 * decorations each time the object is activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JailScene : MonoBehaviour
{
    public static JailScene Instance;
    [SerializeField]
    private GameObject[] m_ControllerJailPrefabs;
    [SerializeField]
    private GameObject[] m_SkeletonObjects;
    private Vector3 m_DefaultCameraPosition;

    private void OnEnable()
    {
        foreach (var item in m_SkeletonObjects)
        {
            item.SetActive(false);
        }
        // The bound is rolled again on every loop test, and picks can repeat. The first test
        // always passes, so one to three activations happen, and fewer distinct skeletons may end
        // up shown.
        for (int i = 0; i < Random.Range(1, 4); i++)
        {
            m_SkeletonObjects[Random.Range(0, m_SkeletonObjects.Length)].SetActive(true);
        }
    }

    public void Show(PlayerController _Controller)
    {
        LevelManager.Play2DAudioClips(LevelAssetManager.Instance.g_AudioClips[4]);
        // Stored so that Hide can return the camera to where it was before the vignette.
        m_DefaultCameraPosition = Camera.main.transform.position;
        LevelManager.Instance.g_AllowControllerMove = false;

        transform.position = new Vector3(Camera.main.transform.position.x, transform.position.y, 0);
        foreach (var item in m_ControllerJailPrefabs)
        {
            if (item)
            {
                item.SetActive(false);
            }
        }
        // Indexes by the enum's integer value, so the array needs an entry for each
        // PlayerController value that can reach here.
        m_ControllerJailPrefabs[(int)_Controller].SetActive(true);
        gameObject.SetActive(true);
        StartCoroutine(MoveCamera(transform.position));
        // Invoke runs on scaled time, so the 3-second hold stretches or pauses with
        // Time.timeScale.
        Invoke("Hide", 3);
    }

    public void Hide()
    {
        StartCoroutine(MoveCamera(m_DefaultCameraPosition, true));
    }

    IEnumerator MoveCamera(Vector3 point, bool hideMode = false)
    {
        Transform camera = Camera.main.transform;
        CameraMove.Instance.enabled = false;
        // Distance is measured in x and y only. Each frame closes 10% of the remaining gap, and
        // the loop stops once within 0.3 units.
        while (Vector2.Distance(camera.position, point) > 0.3f)
        {
            // Assigning the Vector2 result to a Vector3 position sets the camera's z to 0.
            camera.position = Vector2.Lerp(camera.position, point, 0.1f);
            yield return null;
        }
        CameraMove.Instance.enabled = true;
        // This runs after both glides, so the scene is marked as Lobby when the camera arrives at
        // the jail and again when it returns.
        LevelManager.Instance.g_CurrentGameScene = GameScene.Lobby;
        if (hideMode)
        {
            LevelManager.Instance.g_AllowControllerMove = true;
            LevelManager.Instance.m_AllowOperation = true;
            if (NPCKingController.Instance != null)
            {
                NPCKingController.Instance.OnJailSceneHide();
                if (PlayerPrefs.GetInt("GuideState", 0) == 1)
                {
                    UIManager.ins.GetPanel<StartTipPanel>().OnEnter();
                }
                else
                {
                    UIManager.ins.GetPanel<RespawnUIPanel>().OnEnter();
                }
                // Pauses scaled time after the panel opens, which also halts Invoke and
                // WaitForSeconds timers until timeScale is set back elsewhere.
                Time.timeScale = 0;
            }
            else if (KingController.Instance != null)
            {
                KingController.Instance.OnJailSceneHide();
            }
        }
    }
}
