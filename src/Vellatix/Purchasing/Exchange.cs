using Vellatix.Json;
using UI;
using UnityEngine;

namespace Vellatix
{
	public class CoroutineResult<T>
	{
		public T resultValue;
	}
}
