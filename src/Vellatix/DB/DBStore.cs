/*
 * DBItem that identifies a settings store; a non-empty cryptKey marks it as encrypted, and Save
 * and Reset hand the store to Registry.
 */
using Json = Vellatix.Json.Hash;

using Vellatix.Private;


namespace Vellatix
{
	public class DBStore : DBItem
	{
		public string		cryptKey;
		
		public bool	crypted => !string.IsNullOrEmpty(cryptKey);

		public void Save() => Registry.Save(this);
		public void Reset() => Registry.Reset(this);
	}
}
