/*
 * An empty PropertyAttribute marker that holds no settings and takes no arguments.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {

	public EnumFlagAttribute() { }
}
