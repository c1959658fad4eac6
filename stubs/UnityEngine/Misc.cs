// Stand-in for the Unity engine: animator parameters and IK goals, light, camera and audio listener (nothing is drawn or heard).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }

    /// <summary>Keeps its parameters and IK goals; the frame loop calls OnAnimatorIK on its object's scripts.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, float> ikWeights = new Dictionary<AvatarIKGoal, float>();

        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions.TryGetValue(goal, out var p) ? p : Vector3.zero;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikWeights[goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikWeights.TryGetValue(goal, out var w) ? w : 0;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera of the loaded objects.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }
}
