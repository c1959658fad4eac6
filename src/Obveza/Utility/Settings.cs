/*
 * Keeps one persistent Settings component that caches a BaseSettings object per type. Each object
 * is loaded from PlayerPrefs on its first Get<T>, and every cached object is saved when the
 * component is destroyed. The instance property finds an existing component or creates one, while
 * Awake registers the first instance and destroys duplicates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Obveza.Utility
{
    public class Settings : MonoBehaviour
    {
        private static Settings m_instance;

        [SerializeField]
        private Dictionary<Type, BaseSettings> m_loadedSettings = new Dictionary<Type, BaseSettings>();

        private static Settings instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<Settings>();
                    if (m_instance == null)
                    {
                        // Adding the component runs its Awake, which assigns m_instance before the
                        // getter returns.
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
                // Detaching to the root is needed because DontDestroyOnLoad applies only to root
                // objects.
                transform.parent = null;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // A second component would hold its own cache, so destroying it keeps a single
                // shared dictionary.
                Destroy(gameObject);
            }
        }

        public static T Get<T>() where T : new()
        {
            // One object per settings type, so each type is loaded and saved under its own key.
            if (!instance.m_loadedSettings.ContainsKey(typeof(T)))
            {
                BaseSettings settings = BaseSettings.Load<T>();
                if (settings == null)
                {
                    // Nothing stored or nothing parseable, so a fresh default-constructed object
                    // is used instead.
                    settings = new T() as BaseSettings;
                }
                instance.m_loadedSettings[typeof(T)] = settings;
            }

            T result = (T)Convert.ChangeType(instance.m_loadedSettings[typeof(T)], typeof(T));
            return result;
        }

        private void OnDestroy()
        {
            // Changes reach PlayerPrefs only here, when this object is destroyed, such as on quit.
            foreach (BaseSettings settings in m_loadedSettings.Values)
            {
                if (settings != null)
                {
                    settings.Save();
                }
            }
        }

    }
}
