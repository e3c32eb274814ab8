/*
 * Defines a serializable world object identified by a Guid, which can hold a view (expected to be
 * an Element) and an opaque underlying object, plus a performance-counter subclass carrying
 * category, counter and instance names. Identity rests on the Guid alone: each constructor draws a
 * fresh one, and equality and hashing compare only it. Moving an instance hands the step to its
 * view when that view is an Element, and otherwise does nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// Lets XmlSerializer write and read PerformanceCounter objects wherever an Instance is
	/// expected.
	/// </summary>
	[XmlInclude(typeof(PerformanceCounter))]
	public class Instance
	{
		/// <summary>
		/// Left serializable so that an object read from XML replaces the fresh Guid from the
		/// parameterless constructor with its saved one.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public object View
		{
			get { return view; }
			set { view = value; }
		}
		[XmlIgnore]
		public Element Element
		{
			// Casts rather than tests, so a view that is set but is not an Element throws
			// InvalidCastException here, whereas Move tests safely.
			get { return (Element)view; }
			set { view = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[XmlIgnore]
		public object UnderlyingInstance
		{
			get { return underlyingInstance; }
			set { underlyingInstance = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private Guid guid;
		private object view;
		object underlyingInstance;
		string type;
		string name;

		/// <summary>
		/// Not serialized, so relationships start empty after an object is read back from XML.
		/// </summary>
		[XmlIgnore]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Instance> Relationships { get { return relationships; } }

		void Initialize()
		{
			guid = Guid.NewGuid();
		}

		List<Instance> relationships = new List<Instance>();


		public Instance()
		{
			Initialize();
		}

		public Instance(string type, string name)
		{
			Initialize();
			this.type = type;
			this.name = name;
		}

		/// <summary>
		/// Equal only when Guids match, whatever the type and name; null or any other type is
		/// never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			Instance compareTo = obj as Instance;
			return null != compareTo && guid.Equals(compareTo.Guid);
		}

		/// <summary>
		/// Hashes the same Guid that Equals compares, so changing Guid while the instance sits in a
		/// hashed collection would strand it.
		/// </summary>
		public override int GetHashCode()
		{
			return guid.GetHashCode();
		}

		public virtual void Move(float elapsedTime)
		{
			Element element = this.View as Element;
			if (null != element)
				element.Move(elapsedTime);
		}
	}

	public class PerformanceCounter : Instance
	{
		string category;
		string counter;
		string instance;

		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		public string Counter
		{
			get { return counter; }
			set { counter = value; }
		}
		
		public string Instance1
		{
			get { return instance; }
			set { instance = value; }
		}


		void Initialize(string categoryName, string counterName, string instance)
		{
			this.category = categoryName;
			this.counter = counterName;
			this.instance = instance;
		}

		/// <summary>
		/// XmlSerializer needs a parameterless constructor; all three counter names stay null until
		/// set.
		/// </summary>
		public PerformanceCounter()
		{
		}

		public PerformanceCounter(string type, string name, string categoryName, string counterName) :
			base(type, name)
		{
			Initialize(categoryName, counterName, "");
		}

		public PerformanceCounter(string type, string name, string categoryName, string counterName, string instance) :
			base(type, name)
		{
			Initialize(categoryName, counterName, instance);
		}

		public override void Move(float elapsedTime)
		{
			base.Move(elapsedTime);
		}
	}
}
