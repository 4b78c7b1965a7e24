/*
 * Lets ResetPanel reset any child label without knowing its concrete type.
 */
using UnityEngine;

public interface ILabel {
	void reset();
}
