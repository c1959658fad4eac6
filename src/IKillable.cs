/*
 * Declares one parameterless Kill method that implementing types must provide.
 */
using UnityEngine;

public interface IKillable {
	void Kill();
}
