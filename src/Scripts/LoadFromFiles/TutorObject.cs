/*
 * A MonoBehaviour holding a BaseObject reference, and a plain serializable record holding an id, a
 * position, an ObjectType and two boolean flags.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    [Serializable]
    public class TutorObject : MonoBehaviour
    {
        [SerializeField]
        public BaseObject obj;
    }

    [Serializable]
    public class TutorSavedObject
    {
        public int id;

        public Vector3 Pos;
        public ObjectType objectType;
        public bool isBuildingsResources;

        public bool isTrigger;
    }
}
