/*
 * Holds an artist's genre, local name and cleaned hash on top of the MSBase identity, with the
 * genre created on first read when unset.
 */
namespace WelriRia
{
	public class MSArtist : MSBase
	{
		private MSGenre genre = null;
		public MSGenre Genre
		{
			get 
			{
				if (genre == null)
				{
					genre = new MSGenre();
				}
				return genre;
			}
			set { genre = value; }
		}
		
		private string localName = string.Empty;
		public string LocalName
		{
			get { return localName; }
			set { localName = value; }
		}


		private string hash = string.Empty;
		public string Hash
		{
			get { return hash; }
			set { hash = MSItem.GenerateHash(value); }
		}
		
		public virtual bool isBlank()
		{
			return MsId == NULL_ID && Name == string.Empty && LocalName == string.Empty;
		}

		public MSArtist() : base() {}

		/// <summary>
		/// Assigns the genre field directly; a null here is replaced by a default MSGenre on the
		/// first read of Genre.
		/// </summary>
		public MSArtist(MSGenre genre, long msId, string name, string contentUri) : base(msId, name, contentUri)
		{
			this.genre = genre;
		}
		
		public MSArtist(MSArtist obj) : base((MSBase)obj)
		{
			if (obj != null)
			{
				this.genre = new MSGenre(obj.genre);
				this.hash = obj.hash;
				this.localName = obj.localName;
			}
		}
		
		public override bool Equals(MSBase item)
		{
			if (item == null)
			{
				return false;
			}
			
			if (!(item is MSArtist))
			{
				return false;
			}
			
			if (!base.Equals(item))
			{
				return false;
			}
			
			MSArtist tmp = (MSArtist)item;
			// Beyond id, name and content URI, only the genre decides equality; LocalName and Hash
			// are ignored.
			if ( this.Genre.Equals(tmp.Genre)
				)
			{
				return true;
			}
			return false;
		}
	}
}
