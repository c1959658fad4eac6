/*
 * Asset listing tag names in order; a tag's id is its list index, and GetIdByName returns the
 * first match or -1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obveza
{
    [CreateAssetMenu(fileName = "TagsDefinition", menuName = "Tags Definition", order = 10)]
    public class TagsDefinition : ScriptableObject
    {
        public List<string> tags;

        public int GetIdByName(string name)
        {
            if(tags.Contains(name))
                return tags.IndexOf(name);

            return -1;
        }
    }
}
