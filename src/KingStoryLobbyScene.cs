/*
 * Declares a MonoBehaviour with no members; attaching it adds no behaviour.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class KingStoryLobbyScene : MonoBehaviour
{

}
