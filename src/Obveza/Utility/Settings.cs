using UnityEngine;
using System;

namespace Obveza.Utility
{
    public class Settings : MonoBehaviour
    {
        private static Settings m_instance;

        [SerializeField]
        private BaseSettings m_loadedSettings;

        private static Settings instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<Settings>();
                    if (m_instance == null)
                    {
                        // Adding the component runs its Awake at once, which assigns m_instance
                        // before the return.
                        GameObject go = new GameObject("[Settings]", typeof(Settings));
                    }
                }
                return m_instance;
            }
        }

        private void Awake()
        {
            InitializeGameObject();
        }

        private void InitializeGameObject()
        {
            if (m_instance == null)
            {
                m_instance = this;
                // DontDestroyOnLoad only applies to root objects, so the parent is cleared first.
                transform.parent = null;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A second copy is removed so one object owns the loaded settings.
                Destroy(gameObject);
            }
        }

        public static T Get<T>() where T : new()
        {
            if (instance.m_loadedSettings == null)
            {
                BaseSettings settings = BaseSettings.Load<T>();
                if (settings == null)
                {
                    settings = new T() as BaseSettings;
                }
                instance.m_loadedSettings = settings;
            }

            T result = (T)Convert.ChangeType(instance.m_loadedSettings, typeof(T));
            return result;
        }

        /// <summary>
        /// Runs on scene teardown and application quit, writing settings back to PlayerPrefs.
        /// </summary>
        private void OnDestroy()
        {
            if (m_loadedSettings != null)
            {
                m_loadedSettings.Save();
            }
        }

    }
}
