/*
 * Declares byte-backed enums for the counter's operation mode and frame-rate level.
 */
#region usings

using CodeStage.AdvancedFPSCounter.Labels;
using UnityEngine;

#endregion

namespace CodeStage.AdvancedFPSCounter
{
	public enum OperationMode : byte { Disabled, Background, Normal }
	public enum FPSLevel : byte { Normal, Warning, Critical }
}
