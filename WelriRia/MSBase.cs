/*
 * Supplies the id, name and content URI shared by the MS classes, with a copy constructor that
 * keeps the defaults when given null, and a value comparison.
 */
using System;

namespace WelriRia
{
	public class MSBase
	{
		/// <summary>
		/// -1 marks an item with no id yet; isBlank in the album and artist classes tests for it.
		/// </summary>
		public const int NULL_ID = -1;

		private long msId = NULL_ID;
		public long MsId
		{
			get { return msId; }
			set { msId = value; }
		}
		
		private string name = string.Empty;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private string contentURI = string.Empty;
		public string ContentURI
		{
			get { return contentURI; }
			set { contentURI = value; }
		}

		public MSBase() {}

		public MSBase(long msId, string name, string contentUri) 
		{
			this.msId = msId;
			this.name = name;
			this.contentURI = contentUri;
		}

		public MSBase(long msId, string name) 
		{
			this.msId = msId;
			this.name = name;
		}

		public MSBase(MSBase obj) 
		{
			if (obj != null)
			{
				this.msId = obj.msId;
				this.name = obj.name;
				this.contentURI = obj.contentURI;
			}
		}

		/// <summary>
		/// An overload rather than an override of object.Equals, so it runs only when the
		/// argument's static type is MSBase or derived from it.
		/// </summary>
		public virtual bool Equals(MSBase obj) 
		{
			if (obj == null)
			{
				return false;
			}
			
			if (this.msId == obj.MsId &&
				this.name.Equals(obj.Name) &&
				this.contentURI.Equals(obj.ContentURI)) 
			{
				return true;
			}
			
			return false;			
		}
	}
}
