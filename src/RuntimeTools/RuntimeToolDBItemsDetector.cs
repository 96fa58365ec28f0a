using UnityEngine;
using Vellatix;

/// <summary>
/// Base for runtime tools that work with DBItem entries.
/// </summary>
public abstract class RuntimeToolDBItemsDetector : RuntimeTool {
	
	
	protected void ShowDBItem (DBItem item) {
		
	} // method ShowDBItem
	
} // class RuntimeToolDBItemsDetector
