/*
 * Component that marks its GameObject with integer tag ids, each an index into the assigned
 * TagsDefinition's list. Name-based calls look the name up in that list and do nothing when it
 * isn't there. The static searches scan every Tags component in loaded scenes, matching the
 * definition by asset name and the id with HaveTag. The TagsDefinition overloads resolve a name to
 * its id and return an empty list for a null definition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obveza.Utility
{
    public class Tags : MonoBehaviour
    {
        public TagsDefinition tagsDefinition;

        /// <summary>
        /// Stored ids are unique, since AddTag skips ids already present.
        /// </summary>
        [HideInInspector][SerializeField]
        private List<int> settedTags = new List<int>();

        public void AddTag(int tagId)
        {
            if (!settedTags.Contains(tagId))
                settedTags.Add(tagId);
        }

        /// <summary>
        /// Needs tagsDefinition assigned; an unknown name is ignored.
        /// </summary>
        public void AddTag(string tagName)
        {
            if (tagsDefinition.tags.Contains(tagName))
                AddTag(tagsDefinition.tags.IndexOf(tagName));
        }

        public void RemoveTag(int tagId)
        {
            if (settedTags.Contains(tagId))
                settedTags.Remove(tagId);
        }

        public void RemoveTag(string tagName)
        {
            if (tagsDefinition.tags.Contains(tagName))
                RemoveTag(tagsDefinition.tags.IndexOf(tagName));
        }

        public void ClearTags()
        {
            settedTags = new List<int>();
        }

        public bool HaveTag(int tagId)
        {
            return settedTags.Contains(tagId);
        }

        public static List<T> GetComponentsWithTag<T>(string tagDefinition, int tag)
        {
            // Only a warning: the search still runs afterwards.
            if(typeof(T) == typeof(GameObject))
                Debug.LogWarning("Cannot use GameObject as generic type, use FindGameObjectsWithTag.");
            
            var allTags = FindSceneObjectOfTypeAll<Tags>();
            List<T> result = new List<T>();
            for (int i = 0; i < allTags.Length; i++)
            {
                // Definitions match by asset name, so any asset with the same name counts.
                // Whatever GetComponent<T> returns is added without a null check.
                if (allTags[i].tagsDefinition != null && allTags[i].tagsDefinition.name.Equals(tagDefinition) && allTags[i].HaveTag(tag))
                    result.Add(allTags[i].GetComponent<T>());
            }
            return result;
        }

        public static List<GameObject> FindGameObjectsWithTag(string tagDefinition, int tag)
        {
            var allTags = FindSceneObjectOfTypeAll<Tags>();
            List<GameObject> result = new List<GameObject>();
            for (int i = 0; i < allTags.Length; i++)
            {
                if (allTags[i].tagsDefinition != null && allTags[i].tagsDefinition.name.Equals(tagDefinition) && allTags[i].HaveTag(tag))
                    result.Add(allTags[i].gameObject);
            }
            return result;
        }

        /// <summary>
        /// Resources.FindObjectsOfTypeAll also returns assets and inactive objects. Keeping only
        /// objects in a valid scene drops assets such as prefabs but keeps inactive scene objects.
        /// </summary>
        public static T[] FindSceneObjectOfTypeAll<T>() where T : MonoBehaviour
        {
            var list = new List<T>();
            list.AddRange(Resources.FindObjectsOfTypeAll<T>());
            return list.FindAll(t => t.gameObject.scene.IsValid()).ToArray();
        }

        #region Utility_Methods
        public static List<T> GetComponentsWithTag<T>(TagsDefinition tagDefinition, int tag)
        {
            if(tagDefinition == null)
                return new List<T>();
            
            return GetComponentsWithTag<T>(tagDefinition.name, tag);
        }

        public static List<T> GetComponentsWithTag<T>(TagsDefinition tagDefinition, string tagName)
        {
            if(tagDefinition == null)
                return new List<T>();
            
            // An unknown name maps to -1, which matches only if -1 was stored through AddTag(int).
            return GetComponentsWithTag<T>(tagDefinition.name, tagDefinition.GetIdByName(tagName));
        }

        public static List<GameObject> FindGameObjectsWithTag(TagsDefinition tagDefinition, int tag)
        {
            if(tagDefinition == null)
                return new List<GameObject>();
            
            return FindGameObjectsWithTag(tagDefinition.name, tag);
        }

        public static List<GameObject> FindGameObjectsWithTag(TagsDefinition tagDefinition, string tagName)
        {
            if(tagDefinition == null)
                return new List<GameObject>();
            
            return FindGameObjectsWithTag(tagDefinition.name, tagDefinition.GetIdByName(tagName));
        }

        /// <summary>
        /// Components created here get tagDefinition, while existing ones keep their own
        /// definition; every object ends up with no tags.
        /// </summary>
        public static void AddAndClearTagsComponent(TagsDefinition tagDefinition, List<GameObject> gameobjectList)
        {
            foreach (var go in gameobjectList)
            {
                var tags = go.GetComponent<Tags>();
                if (!tags)
                {
                    tags = go.AddComponent<Tags>();
                    tags.tagsDefinition = tagDefinition;
                }

                tags.ClearTags();
            }
        }

        /// <summary>
        /// Objects without a Tags component are skipped, and names missing from each object's own
        /// definition are ignored.
        /// </summary>
        public static void AddTags(string tagName, List<GameObject> gameobjectList)
        {
            foreach (var go in gameobjectList)
            {
                var tags = go.GetComponent<Tags>();
                if (tags)
                    tags.AddTag(tagName);
            }
        }

        #endregion
    }
}
