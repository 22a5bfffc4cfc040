using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace TORRIREX.Utils
{
    [Serializable]
    public class SceneReference : ISerializationCallbackReceiver
    {
        [SerializeField]
        private string scenePath = string.Empty;

        public static implicit operator string(SceneReference sceneReference)
        {
            return sceneReference.ScenePath;
        }
        
        public string ScenePath {
            get {
                return scenePath;
            }
            set {
                scenePath = value;
            }
        }
        
        public void OnBeforeSerialize()
        {
        }
        
        public void OnAfterDeserialize()
        {
        }
    }
}
