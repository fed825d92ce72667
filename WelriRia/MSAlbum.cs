/*
 * Holds an album's descriptive data on top of the MSBase identity fields. Artist and genre are
 * created on first read, so their properties never return null. The copy constructor builds new
 * artist and genre objects, and Equals(MSBase) adds the album fields to the base identity check.
 */
using System;

namespace WelriRia
{
	public class MSAlbum : MSBase
	{
		/// <summary>
		/// Stays null until the getter runs; assigning null just makes the next read create a fresh
		/// default MSArtist.
		/// </summary>
		private MSArtist artist = null;
		public MSArtist Artist
		{
			get 
			{
				if (artist == null)
				{
					artist = new MSArtist();
				}
				return artist;
			}
			set { artist = value; }
		}

		/// <summary>
		/// True only when the id is still NULL_ID (-1) and both Name and LocalName are empty, as
		/// after the parameterless constructor.
		/// </summary>
		public virtual bool isBlank()
		{
			return MsId == NULL_ID && Name == string.Empty && LocalName == string.Empty;
		}
		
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
			// Stores the cleaned form from MSItem.GenerateHash, lowercased with every
			// non-alphanumeric character removed, so "The Beatles!" reads back as "thebeatles".
			set { hash = MSItem.GenerateHash(value); }
		}
		
		/// <summary>
		/// -1 marks the year, and the disc and track counts below, as unknown.
		/// </summary>
		private int year = -1;
		public int Year
		{
			get { return year; }
			set { year = value; }
		}
		
		private bool compilation = false;
		public bool Compilation
		{
			get { return compilation; }
			set { compilation = value; }
		}

		private int discNumber = -1;
		public int DiscNumber
		{
			get { return discNumber; }
			set { discNumber = value; }
		}
		
		private int discCount = -1;
		public int DiscCount
		{
			get { return discCount; }
			set { discCount = value; }
		}
		
		private int trackCount =-1;
		public int TrackCount
		{
			get { return trackCount; }
			set { trackCount = value; }
		}
		
		private string producer = string.Empty;
		public string Producer
		{
			get { return producer; }
			set { producer = value; }
		}

		// Label is for internal class use only.
		private string label = string.Empty;
		private string Label
		{
			get { return label; }
			set { label = value; }
		}

		public MSAlbum() : base() {}

		/// <summary>
		/// Artist and Genre go through their setters, so a null argument is replaced by a default
		/// object on first read.
		/// </summary>
		public MSAlbum(MSArtist artist, MSGenre genre, int year, bool compilation, int discNumber, int discCount, int trackCount, string producer, long msId, string name, string contentUri, bool valid, bool onServer) : base(msId, name, contentUri)
		{
			this.Artist = artist;
			this.Genre = genre;
		    this.Year = year;
		    this.Compilation = compilation;
		    this.DiscNumber = discNumber;
		    this.DiscCount = discCount;
		    this.TrackCount = trackCount;
			this.Producer = producer;
		}

		public MSAlbum(long msId, string name, string contentUri) : base(msId, name, contentUri) {}
		public MSAlbum(long msId, string name) : base(msId, name) {}

		public MSAlbum(MSAlbum obj) : base((MSBase)obj)
		{
			if (obj != null)
			{
				// A null artist on the source still yields a new blank MSArtist, because the
				// MSArtist and MSBase copy constructors skip a null source.
				this.artist = new MSArtist(obj.artist);
			    this.compilation = obj.compilation;
			    this.discCount =obj.discCount;
			    this.discNumber = obj.discNumber;
			    this.genre = new MSGenre(obj.genre);
			    this.hash =obj.hash;
			    this.label = obj.label;
			    this.localName =obj.localName;
				this.producer = obj.producer;
			    this.trackCount = obj.trackCount;
			    this.year = obj.year;
			}
		}
		
		public override bool Equals(MSBase item)
		{
			if (item == null)
			{
				return false;
			}
			
			if (!(item is MSAlbum))
			{
				return false;
			}
			
			if (!base.Equals(item))
			{
				return false;
			}
			
			MSAlbum tmp = (MSAlbum)item;
			// Artist and Genre are read through the lazy getters, so unset ones compare as new
			// defaults; Hash, LocalName and Label take no part.
			if ( this.Artist.Equals(tmp.Artist) &&
				 this.Genre.Equals(tmp.Genre) &&
				 this.Year == tmp.Year &&
				 this.Compilation == tmp.Compilation && 
				 this.DiscNumber == tmp.DiscNumber &&
				 this.DiscCount == tmp.DiscCount &&
				 this.TrackCount == tmp.TrackCount &&
				 this.Producer.Equals(tmp.Producer)
				)
			{
				return true;
			}
			return false;
		}
	}
}
