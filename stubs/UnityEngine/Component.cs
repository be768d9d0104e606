// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public Transform transform => go.transform;
        public GameObject gameObject => go;
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    // A disabled Behaviour gets no Start, Update or LateUpdate.
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (go != null && value)
                    EngineLoop.Activate(this);
                else if (go != null)
                    EngineLoop.Deactivate(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine to its first yield at once; it stops when the object is deactivated
        // or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (go.activeInHierarchy)
                return EngineLoop.StartRoutine(this, routine);
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }

        // Calls the named method of this script after time scaled seconds.
        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
    }

    // position = parent's position + localPosition; rotation and scale do not carry to children.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 euler;

        internal Transform()
        {
        }

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Each angle kept in 0..360.
        public Vector3 eulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(euler);
            set => eulerAngles = value.eulerAngles;
        }

        public Vector3 localScale { get; set; } = Vector3.one;
        static float Wrap(float angle) => (angle % 360f + 360f) % 360f;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform parent) => SetParent(parent, true);

        // worldPositionStays keeps the world position; otherwise the local one is kept.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            Attach(parent);
            if (worldPositionStays)
                position = world;
            EngineLoop.RefreshActive(go);
        }

        // Moves this transform under parent (null: a scene root), without life cycle.
        internal void Attach(Transform parent)
        {
            if (parent == parentTransform && !go.isAssetRoot)
                return;
            Siblings().Remove(this);
            parentTransform = parent;
            go.isAssetRoot = false;
            Siblings().Add(this);
        }

        // Removes it from its parent, or from the scene's roots.
        internal void Detach() => Siblings().Remove(this);

        public void SetAsFirstSibling()
        {
            if (Siblings().Remove(this))
                Siblings().Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (Siblings().Remove(this))
                Siblings().Add(this);
        }

        List<Transform> Siblings() => parentTransform == null ? EngineLoop.roots : parentTransform.children;

        // Along this transform's own axes (Unity's Space.Self).
        public void Translate(Vector3 translation) => position = position + RotateByEuler(euler, translation);

        // Adds the angles (exact for turns about one axis, which is all the scripts do).
        public void Rotate(Vector3 eulers) => eulerAngles = euler + eulers;

        // Unity's order: about z, then x, then y.
        static Vector3 RotateByEuler(Vector3 e, Vector3 v)
        {
            double rx = e.x * Math.PI / 180, ry = e.y * Math.PI / 180, rz = e.z * Math.PI / 180;
            double x = v.x * Math.Cos(rz) - v.y * Math.Sin(rz);
            double y = v.x * Math.Sin(rz) + v.y * Math.Cos(rz);
            double y2 = y * Math.Cos(rx) - v.z * Math.Sin(rx);
            double z2 = y * Math.Sin(rx) + v.z * Math.Cos(rx);
            return new Vector3((float)(x * Math.Cos(ry) + z2 * Math.Sin(ry)), (float)y2, (float)(-x * Math.Sin(ry) + z2 * Math.Cos(ry)));
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }
    }
}
