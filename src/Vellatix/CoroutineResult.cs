/*
 * Wraps a single value of type T in a public, writable field.
 */
using Vellatix.Json;
using UnityEngine;

namespace Vellatix
{
	public class CoroutineResult<T>
	{
		public T resultValue;
	}
}
