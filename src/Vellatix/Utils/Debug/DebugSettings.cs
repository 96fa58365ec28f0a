/*
 * Serializable per-object switches for log, warning and error output; plain logs start off,
 * warnings and errors start on.
 */
using UnityEngine;

namespace Vellatix
{
	[System.Serializable]
	public class DebugSettings
	{
		public bool	log;
		public bool	warning = true;
		public bool	error	= true;
	}
}
