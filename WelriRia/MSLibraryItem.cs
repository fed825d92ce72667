/*
 * Adds a persisted valid flag to MSItem's database mapping. The flag is appended to the insert
 * columns and values, the update list and row parsing, and PersistFlags can write it alone.
 */
using System;

using System.Data;

using SQLiteNET;

namespace WelriRia
{
	public abstract class MSLibraryItem : MSItem
	{
		private bool valid = false;
		public bool Valid
		{
			get { return valid; }
			set { valid = value; }
		}
		
		public MSLibraryItem(string tableName, string primaryKeyName) : base(tableName, primaryKeyName)
		{
		}
		
		public MSLibraryItem(bool valid, string tableName, string primaryKeyName, string custom1, string custom2, string custom3) : base(tableName, primaryKeyName, custom1, custom2, custom3)
		{
			this.valid = valid;
		}
		
		public MSLibraryItem(MSLibraryItem obj) : base((MSItem)obj)
		{
			if (obj != null)
			{
				this.valid = obj.valid;
			}
		}
		
		/// <summary>
		/// Equal when MSItem.Equals matches primary key and updated time and the valid flags agree.
		/// </summary>
		public override bool Equals(MSItem item)
		{
			if (item == null)
			{
				return false;
			}
			
			if (!base.Equals(item))
			{
				return false;
			}
			
			if (!(item is MSLibraryItem))
			{
				MSLogger.error("MSLibraryItem.Equals requires that a MSItem can be cast to MSLibraryItem");
			}
			
			MSLibraryItem tmp = (MSLibraryItem)item;
			if ( this.valid == tmp.Valid)
			{
				return true;
			}
			return false;
		}
		
		public override void Overlay(MSItem currentDbItem)
		{
			base.Overlay(currentDbItem);
			
			MSLibraryItem current = (MSLibraryItem)currentDbItem;
			// Overlaying never clears a true flag: a local false takes the stored value, so true
			// on either side gives true.
			if (!this.valid)
			{
				this.valid = current.Valid;
			}
		}

		public override string GenerateInsertColumnList()
		{
			// The column appended here and the value appended in GenerateInsertValueList must stay
			// in the same position.
			string str = base.GenerateInsertColumnList() + ",valid ";
			
			return str;
		}
		
		public override string GenerateInsertValueList()
		{
			// Convert.ToInt16 writes true as 1 and false as 0.
			string str = base.GenerateInsertValueList()
			+ ","
			+ Convert.ToInt16(Valid);
			
			return str;
		}
		
		public override string GenerateUpdateValueList()
		{
			string str = base.GenerateUpdateValueList()
			+ ",valid="
			+ Convert.ToInt16(Valid);
			
			return str;
		}
		
		public override void BuildFromDataRow(System.Data.DataRow row)
		{
			base.BuildFromDataRow(row);

			// Any stored text other than "0" reads back as true.
			Valid = MSItem.ParseBooleanIntegerString(row["valid"]);
			
		}
		
		public virtual void PersistFlags(DataBase db)
		{
			// Writes only the valid column of the row with this primary key, leaving updated and
			// the custom fields untouched.
			string persistStr = "update " + TableName + " set valid=" + Convert.ToInt16(this.Valid)
			+ " where " + PrimaryKeyName + "=" + PrimaryKey;
			
			MSItem.Persist(db, persistStr);
		}
	}
}
