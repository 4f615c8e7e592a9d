/*
 * Pairs a description string with a PCTime value in one serializable struct.
 */
using System;
using Talmenix.ParentCenter.Core;

namespace Talmenix.ParentCenter.Data {
	[Serializable]
	public struct PCTimeScriptable {
		public string Description;
		public PCTime Time;
	}
}
