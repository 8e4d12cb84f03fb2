using UnityEngine;

namespace Alrafen
{
	/// <summary>
	/// The framework's log, handed to the engine's.
	/// </summary>
	public static class DebugLog
	{
		public static void Log(object message)
		{
			Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			Debug.LogError(message);
		}
	}
}
