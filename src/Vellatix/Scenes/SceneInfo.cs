/*
 * DBItem subtype that adds two flags, stack and sceneIsPrefab.
 */
namespace Vellatix
{
	public class SceneInfo : DBItem
	{
		public bool stack;
		public bool sceneIsPrefab;
	}
}
