/*
 * Contract for objects holding a settable NetworkKeyboard input and exposing a read-only Unity
 * Transform.
 */
using UnityEngine;

public interface KeyboardControlled{
	NetworkKeyboard keyboardInput { get; set; }
	Transform transform { get; }
}
