/*
 * Copies a target's position and/or rotation onto this object every Update, in edit mode too, as
 * selected by mode. With AttachType.Parent in play mode, Awake instead snaps the object to the
 * target, reparents it under the target keeping its world pose, and disables the component. In
 * edit mode, Parent behaves like PositionAndRotation.
 */
using UnityEngine;

namespace Obveza.OmniInteraction
{
    [ExecuteInEditMode]
    public class AttachToObject : MonoBehaviour
    {
        public Mode mode;

        public Transform target;
        public AttachType attachType = AttachType.PositionAndRotation;

        private Transform m_transform;
        /// <summary>
        /// Caches the Transform on first use and hides the inherited transform property.
        /// </summary>
        public new Transform transform
        {
            get
            {
                if (!m_transform)
                    m_transform = GetComponent<Transform>();
                return m_transform;
            }
        }

        public enum Mode
        {
            Never,
            OnlyOnPlay,
            Always
        }

        public enum AttachType
        {
            Position,
            Rotation,
            PositionAndRotation,
            Parent
        }

        private void Awake()
        {
            if (Application.isPlaying)
            {
                if (target && attachType == AttachType.Parent)
                {
                    Attach(AttachType.PositionAndRotation, target);
                    transform.SetParent(target, true);
                    // Disabling stops Update, so from here the hierarchy alone keeps the object
                    // following the target.
                    this.enabled = false;
                }
            }
        }

        /// <summary>
        /// Mode.Never matches no case, so nothing is copied; a missing target skips everything.
        /// </summary>
        private void Update()
        {
            if (target)
            {
                switch (mode)
                {
                    case Mode.Always:
                        {
                            Attach(attachType, target);
                        }
                        break;
                    case Mode.OnlyOnPlay:
                        if (Application.isPlaying)
                        {
                            Attach(attachType, target);
                        }
                        break;
                }
            }
        }

        private void Attach(AttachType attachType, Transform target)
        {
            // Parent copies position and rotation only outside play mode; in play mode, following
            // is left to the parenting done in Awake.
            if (attachType == AttachType.Position || attachType == AttachType.PositionAndRotation || (attachType == AttachType.Parent && !Application.isPlaying))
            {
                transform.position = target.position;
            }

            if (attachType == AttachType.Rotation || attachType == AttachType.PositionAndRotation || (attachType == AttachType.Parent && !Application.isPlaying))
            {
                transform.rotation = target.rotation;
            }
        }
    }
}
