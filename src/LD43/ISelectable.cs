/*
 * Declares parameterless Select and Clear methods that implementing types must define.
 */
using UnityEngine;

namespace LD43 {
	public interface ISelectable {
		void Select();
		void Clear();
	}
}
