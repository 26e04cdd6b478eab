/*
 * Tags for a property's value type, with None meaning no type.
 */
using System;
namespace CinemaDirector
{
	public enum PropertyTypeInfo
	{
		Color,
		Double,
		Float,
		Int,
		Long,
		None,
		Quaternion,
		Vector2,
		Vector3,
		Vector4
	}
}
