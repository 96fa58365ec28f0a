/*
 * Four states with underlying values 0 to 3, PreLoading through Ready.
 */
namespace Vellatix
{
	public enum SceneState
	{
		PreLoading,
		Loading,
		PostLoading,
		Ready
	}
}
