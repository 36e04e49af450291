/*
 * Replaces UnityEngine.Debug for code in the global namespace, where Debug.Log and similar calls
 * bind to this class rather than the imported Unity type. The two properties forward to Unity.
 * Every other method carries Conditional("ENABLE_LOG"), so its calls, including evaluation of
 * their arguments, are removed unless that symbol is defined where the call is compiled. The
 * method bodies are empty, so even then a call does nothing.
 */
using UnityEngine;
using System.Diagnostics;

public class Debug	{

	public Debug ()
	{
	}

	public static bool developerConsoleVisible {
		get {
			return UnityEngine.Debug.developerConsoleVisible;
		}
		// Setting writes straight through to Unity's flag; nothing is stored in this class.
		set {
			UnityEngine.Debug.developerConsoleVisible = value;
		}
	}

	public static bool isDebugBuild {
		get {
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	[Conditional("ENABLE_LOG")]
	public static void Break() {
	}

	[Conditional("ENABLE_LOG")]
	public static void ClearDeveloperConsole() {
	}

	[Conditional("ENABLE_LOG")]
	public static void DebugBreak() {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) {
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) {
	}

	[Conditional("ENABLE_LOG")]
	public static void Log(object message) {
	}

	/// <summary>
	/// Object in the context overloads resolves to UnityEngine.Object, because System is not
	/// imported in this file.
	/// </summary>
	[Conditional("ENABLE_LOG")]
	public static void Log(object message, Object context) {
	}

	[Conditional("ENABLE_LOG")]
	public static void LogError(object message) {
	}

	[Conditional("ENABLE_LOG")]
	public static void LogError(object message, Object context) {
	}

	[Conditional("ENABLE_LOG")]
	public static void LogException(System.Exception exception) {
	}

	[Conditional("ENABLE_LOG")]
	public static void LogException(System.Exception exception, Object context) {
	}

	[Conditional("ENABLE_LOG")]
	public static void LogWarning(object message) {
	}

	[Conditional("ENABLE_LOG")]
	public static void LogWarning(object message, Object context) {
	}

}
