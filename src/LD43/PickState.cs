/*
 * Lists three states, grounded, picked and throwed, in that order.
 */
using UnityEngine;

namespace LD43 {
	public enum PickState {
		grounded,
		picked,
		throwed
	}
}
