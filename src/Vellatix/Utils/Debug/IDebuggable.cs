/*
 * A contract for objects that expose their DebugSettings.
 */
namespace Vellatix
{
	public interface IDebuggable
	{
		DebugSettings debugSettings { get; }
	}
}
