/*
 * Database item describing a language, enabled unless its data says otherwise.
 */
namespace Vellatix
{
	public class LanguageInfo : DBItem
	{
		public bool enabled = true;
	}
}
