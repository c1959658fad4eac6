using UnityEngine;
using UnityEngine.Events;

namespace Obveza
{
    public class ChangeEvent : UnityEvent<Interaction>
    {
    }

    /// <summary>
    /// Base for interactions. StartInteraction opens one and StopInteraction closes it, and
    /// subclasses report progress through SetCompletionPercentage.
    /// </summary>
    public abstract class Interaction : MonoBehaviour
    {
        /// <summary>
        /// Values this close to 0 or 1 snap to that bound, e.g. 0.9995 becomes 1 and 0.0004 becomes
        /// 0.
        /// </summary>
        private const float COMPLETION_PERCENTAGE_ACCURANCY = 0.001f;

        /// <summary> Current status. </summary>
        public InteractionState interactionStatus
        {
            get { return m_interactionStatus; }
            set { m_interactionStatus = value; }
        }
        [SerializeField]
        private InteractionState m_interactionStatus = InteractionState.interactable;

        /// <summary> If the interaction is started. </summary>
        public bool isStarted { get { return m_isStarted; } }
        /// <summary>
        /// Set on the first allowed start and never cleared, not even by Reset.
        /// </summary>
        private bool m_isStarted = false;

        /// <summary> If the interaction is being performed, so is inside an interaction process. </summary> 
        public bool inInteraction { get { return m_inInteraction; } }
        [SerializeField]
        private bool m_inInteraction = false;

        /// <summary> Interaxtion progress rapresentation. </summary>
        [Range(0, 1)]
        private float m_completionPercentage = 0;

        /// <summary> How many times the interaction was used. </summary> 
        public int interactionCounter { get { return m_interactionCounter; } }
        private int m_interactionCounter = 0;

        /// <summary> Called when the interaction wants to be performed, notify if the interaction start or not because interactable or not. </summary>
        public ChangeEvent onInteractionTry = new ChangeEvent();
        /// <summary> Called when the interaction is well allowed. </summary>
        public ChangeEvent onInteractionAllowed = new ChangeEvent();
        /// <summary> Called when the interaction is not permitted, but has been set as not interactable. </summary>
        public ChangeEvent onInteractionDenied = new ChangeEvent();
        /// <summary> Called per interaction operation computation. </summary>
        public ChangeEvent onInteractionUpdate = new ChangeEvent();
        /// <summary> Called when the interaction is complete, also the result is computed. </summary>
        public ChangeEvent onInteractionStopped = new ChangeEvent();


        /// <summary> Returns most recent value setted by SetCompletionPercentage protected method. </summary>
        public virtual float GetCompletionPercentage()
        {
            return m_completionPercentage;
        }

        /// <summary> Set and update the percentage assuming the percentage only increment. </summary>
        protected virtual float SetCompletionPercentage(float value)
        {
            m_completionPercentage = Mathf.Clamp01(value);

            if (m_completionPercentage < COMPLETION_PERCENTAGE_ACCURANCY)
                m_completionPercentage = 0;
            else if (m_completionPercentage > (1 - COMPLETION_PERCENTAGE_ACCURANCY))
            {
                m_completionPercentage = 1;
            }
            // Updates are raised only while an interaction is open. Values set outside one are
            // stored without notifying anyone.
            if (m_inInteraction)
                onInteractionUpdate?.Invoke(this);

            return m_completionPercentage;
        }

        /// <summary> Try  to start an interaction. Return True if the interation is started, false if the interaction is non interactable. </summary>
        public bool StartInteraction()
        {
            bool allowed = false;
            // disabled raises nothing except onInteractionTry and returns false. notInteractable
            // also raises onInteractionDenied.
            switch (interactionStatus)
            {
                case InteractionState.disabled:
                    break;
                case InteractionState.notInteractable:
                    onInteractionDenied?.Invoke(this);
                    break;
                case InteractionState.interactable:
                    // A repeated call during an open interaction still returns true. It does not
                    // count again or raise onInteractionAllowed again.
                    if (!m_inInteraction)
                    {
                        m_isStarted = true;
                        m_inInteraction = true;
                        m_interactionCounter++;
                        onInteractionAllowed?.Invoke(this);
                    }
                    allowed = true;
                    break;
            }

            // Raised for every attempt, after any allowed or denied event.
            onInteractionTry?.Invoke(this);
            return allowed;
        }

        /// <summary>
        /// Clears only the open flag and does not raise onInteractionStopped. The counter,
        /// isStarted and progress are kept. Unity also calls a method with this name when the
        /// component is reset in the editor.
        /// </summary>
        public void Reset()
        {
            m_inInteraction = false;
        }

        /// <summary> Try to interrupt the interaction. Call this looping if a not instantly interaction. </summary>
        public void StopInteraction()
        {
            if (m_inInteraction)
            {
                m_inInteraction = false;
                onInteractionStopped?.Invoke(this);
            }
        }
    }
}
