using System;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// A part of the shape library whose shapes are usually made of one kind of material (the
	/// steel shapes, the sawn lumber sizes).
	/// </summary>
	public class SubDatabase
	{
		public SubDatabase(Type primaryMaterial)
		{
			PrimaryMaterial = primaryMaterial;
		}

		/// <summary>
		/// The class of the material that the part's shapes are usually made of, or null.
		/// </summary>
		public Type PrimaryMaterial { get; }
	}

	/// <summary>
	/// The shapes of one kind in the library (W shapes, rectangles).
	/// </summary>
	public class Category
	{
		public Category(Type containedShapeType)
		{
			ContainedShapeType = containedShapeType;
		}

		/// <summary>
		/// The class of the shapes of the category.
		/// </summary>
		public Type ContainedShapeType { get; }
	}
}
