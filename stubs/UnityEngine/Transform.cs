// Stand-in for the Unity engine: Transform, the hierarchy, names and paths, and positions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }
        public int childCount { get { return mChildren.Count; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (mParent == newParent)
                return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (mParent != null)
                mParent.mChildren.Remove(this);
            else
                Engine.RemoveRoot(gameObject);
            mParent = newParent;
            if (newParent != null)
            {
                newParent.mChildren.Add(this);
                gameObject.mbAsset = newParent.gameObject.mbAsset;
            }
            else if (!gameObject.mbAsset)
            {
                Engine.AddRoot(gameObject);
            }
            // Only world position and rotation are kept here. Unity also adjusts localScale so
            // that the world scale stays.
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.Refresh(gameObject);
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point) { return rotation * Vector3.Scale(lossyScale, point) + position; }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(scale.x != 0f ? local.x / scale.x : 0f, scale.y != 0f ? local.y / scale.y : 0f, scale.z != 0f ? local.z / scale.z : 0f);
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.mParent)
                if (t == parent)
                    return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform child in mChildren.ToArray())
                child.SetParent(null, true);
        }

        // Under a placeholder a missing child is a placeholder too.
        public Transform Find(string name)
        {
            // Unity returns null for a missing part whatever the parent is.
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = current.mChildren.Find(t => t.name == part);
                if (next == null)
                {
                    if (!current.gameObject.mbPlaceholder)
                        return null;
                    next = GameObject.Placeholder(part, current).transform;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Transform GetChild(int index)
        {
            // Under a placeholder, an index past the end adds placeholder children up to it. Unity
            // throws for any index out of range.
            while (gameObject.mbPlaceholder && index >= mChildren.Count)
                GameObject.Placeholder("Child" + mChildren.Count, this);
            return mChildren[index];
        }

        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
    }
}
