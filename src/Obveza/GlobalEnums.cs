/*
 * Defines Axis and InteractionState enums, plus a four-value Platform enum in Obveza.Utility.
 */
using UnityEngine;

namespace Obveza {
	public enum Axis {
		forward,
		right,
		up
	}

	public enum InteractionState {
		disabled,
		notInteractable,
		interactable
	}
}

namespace Obveza.Utility {
	public enum Platform {
		Standalone,
		Mobile,
		RoomScale,
		Portable
	}
}
