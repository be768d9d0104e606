/*
 * A minimal panel that logs from its enter and exit callbacks and from TestMethod.
 */
using UnityEngine;

public class TestUIPanel : BasePanel
{
    public override void OnEnter()
    {
        OnStart(() =>
        {
            Debug.Log("OnEnter");
        });
    }

    public override void OnExit()
    {
        OnEnd(() =>
        {
            Debug.Log("OnExit");
        });
    }

    public void TestMethod()
    {
        Debug.Log("TestMethod");
    }
}
