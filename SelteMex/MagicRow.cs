using System;
using System.Collections;
using System.Windows.Forms;


namespace SelteMex {
	/// <summary>
	/// Holds a row and column position plus an X/Y point for column events, and every value stays
	/// -1 until a caller sets it.
	/// </summary>
	public class ColumnEventArgs : EventArgs {
		#region ------ Private Members ------
		// Visibility for all these private variables
		// will be set to private as they are only accessed
		// by the properties below
		private int row=-1;
		private int col=-1;
		private int x=-1;
		private int y=-1;
        #endregion

		#region ------ ColumnEventArgs Properties ------

		public int Row { 
			get {return row;} 
			set { row = value; }
		}

		public int Col {
			get {return col;}
			set { col = value; }
		}

		public int X {
			get { return x; }
			set { x=value; }
		}

		public int Y {
			get { return y; }
			set { y=value; }
		}

        #endregion
	}//close columnEventArgs



	#region MagicRow
	/// <summary>
	/// A panel that owns a list of MagicCol cells and an arbitrary tag object that travels with the
	/// row.
	/// </summary>
	public class MagicRow : Panel {

        public delegate void MagicColAddedToMagicRowEventHandler(object sender,EventArgs e);
        public event MagicColAddedToMagicRowEventHandler MagicColAddedToMagicRow;

		/// <summary>
		/// Every constructor creates this list, so Cols is never null once a row exists.
		/// </summary>
		protected MagicColArrayList cols = null;
		protected object rowTag = null;

		/// <summary>
		/// This constructor subscribes to the list's MagicColAdded event, so each later column
		/// addition is re-raised as MagicColAddedToMagicRow with this row as sender.
		/// </summary>
		public MagicRow() {
			cols = new MagicColArrayList();
			cols.MagicColAdded += new MagicColArrayList.MagicColAddedEventHandler(this.Cols_MagicColAdded);
		}
  
		public MagicRow(MagicCol col) {
			cols = new MagicColArrayList();
			cols.Add(col);
		}
   
		/// <summary>
		/// Columns are added one at a time into a new list, so the row does not share the caller's
		/// list object, though it holds the same MagicCol instances.
		/// </summary>
		public MagicRow (MagicColArrayList colArrayList) {
			cols = new MagicColArrayList();
			cols.AddRange(colArrayList);
		}//MagicRow constructor


        public MagicRow(MagicCol col, object rowTag) 
        {
                cols = new MagicColArrayList();
                cols.Add(col);
                this.rowTag = rowTag;
        }



    
        public MagicRow (MagicColArrayList colArrayList, object rowTag) 
        {
            cols = new MagicColArrayList();
            cols.AddRange(colArrayList);
            this.rowTag = rowTag;
        }//MagicRow constructor     



		public MagicColArrayList Cols { 	
			get { return cols; } 
		}

		public object RowTag { 
            get { return this.rowTag; } 
            set { this.rowTag = value; } 
        }


		/// <summary>
		/// Each AddCol overload returns the index the list's Add reports for the new column.
		/// </summary>
		public int AddCol(MagicCol col) {	
			return cols.Add(col);
		}

		public int AddCol() {
			MagicCol col = new MagicCol();
			return cols.Add(col);
		}
	
		public int AddCol(string aString) {
			MagicCol col = new MagicCol(aString);
			return cols.Add(col);
		}

		public int AddCol(MagicDataType magicDataType, string aString) {
			MagicCol col = new MagicCol(magicDataType,aString);
			return cols.Add(col);
		}

		public int AddCol(MagicDataType magicDataType, string aString, string tooltip) {
			MagicCol col = new MagicCol(magicDataType,aString,tooltip);
			return cols.Add(col);
		}

		public int AddCol(MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu) {
			MagicCol col = new MagicCol(magicDataType,aString, tooltip, contextMenu );
			return cols.Add(col);		
		}

		public int AddCol(MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu, object tag1) {
			MagicCol col = new MagicCol(magicDataType,aString, tooltip, contextMenu,tag1);
			return cols.Add(col);		
		}

		public int AddCol(MagicDataType magicDataType, string aString, string tooltip, ContextMenu contextMenu, object tag1, object tag2) {
			MagicCol col = new MagicCol(magicDataType,aString, tooltip, contextMenu,tag1,tag2);
			return cols.Add(col);		
		}

		/// <summary>
		/// Passes the list's EventArgs through unchanged but replaces the sender with this row.
		/// </summary>
		public void Cols_MagicColAdded(object sender, EventArgs e) {
          
            if(MagicColAddedToMagicRow !=null)
                MagicColAddedToMagicRow(this,e);                  
		}

	}//MagicRow close
    #endregion



    #region MagicColArrayList
    /// <summary>
    /// A typed CollectionBase for MagicCol items that raises MagicColAdded after additions.
    /// </summary>
    public class MagicColArrayList : CollectionBase {
        
        public delegate void MagicColAddedEventHandler(object sender, EventArgs e);
        public event MagicColAddedEventHandler MagicColAdded; 

		/// <summary>
		/// List.Add returns the new position, for example 2 when two columns already exist, and the
		/// event fires only for a non-negative index with at least one subscriber.
		/// </summary>
		public int Add(MagicCol col) { 
			int i = List.Add(col);
            EventArgs e = new EventArgs(); // need this for method parameter
			//if the MagicCol was sucessfully added, then fire the event
			if ( i > -1 && MagicColAdded != null)
				MagicColAdded(this,e);
			return i;
		}

		/// <summary>
		/// Goes through Add for each item, so subscribers hear one event per column, for example
		/// three events for a three-column source.
		/// </summary>
		public void AddRange(MagicColArrayList colArrayList) {
			for (int i=0; i < colArrayList.Count; i++)
				Add(colArrayList[i]);
		}

		/// <summary>
		/// Clamps the index: a value past Count appends through Add and a negative value inserts at
		/// the front, so on [a,b] Insert(-5,c) gives [c,a,b] and Insert(9,c) gives [a,b,c].
		/// </summary>
		public void Insert(int index, MagicCol col) {

			if (index > Count) {
				Add(col);
			} else if (index < 0) {
				List.Insert(0,col);
			} else {
				List.Insert(index, col);
			}
            EventArgs e = new EventArgs(); // need this for method parameter

			if (MagicColAdded != null)
				MagicColAdded(this,e);
		}

		public void Remove(MagicCol col) {
			List.Remove(col);
		}

		/// <summary>
		/// An out-of-range read returns null instead of throwing, so [-1] and [Count] both give
		/// null and callers must check for it.
		/// </summary>
		public MagicCol this[int index] {
			get { 
				if ( index < 0 || index >= Count) 
				    return null; 
				else {
					try {
						return (MagicCol)List[index];
					}
					catch (Exception ex) {
						// A failure here is shown to the user in a message box and then thrown
						// again.
						MessageBox.Show(ex.Message);
						throw ex;
					} 
				}
			}
			// A write outside 0 to Count-1 is silently ignored, so the indexer never grows the
			// list.
			set {
				if ( index < 0 || index >= Count)
					return; 
				else { 
					try {
						List[index] = value;
					}
					catch (Exception ex) {
						// The error is shown but not thrown again, so the caller cannot tell that
						// the write did not happen.
						MessageBox.Show(ex.Message);
					}
				}
			}
		}

	}//MagicColArrayList close

	#endregion



	#region MagicRow Array List

	/// <summary>
	/// A typed CollectionBase for MagicRow items that follows the same pattern as the column list
	/// and raises MagicRowAdded.
	/// </summary>
	public class MagicRowArrayList : CollectionBase {
      
        public delegate void MagicRowAddedEventHandler(object sender, EventArgs e);
        public event MagicRowAddedEventHandler MagicRowAdded;
		
		/// <summary>
		/// Returns the position from List.Add, for example 0 for the first row, and raises the
		/// event only when that position is not negative.
		/// </summary>
		public int Add(MagicRow row)  { 
			
			int i = List.Add(row);
            EventArgs e = new EventArgs(); // need this for method parameter

			//if MagicRow was successfully added, the event was fired
			if ( i > -1 && MagicRowAdded != null)
				MagicRowAdded(this,e);
			return i;
		}

		
	
		/// <summary>
		/// Uses the same clamping as the column Insert: past Count appends and a negative index
		/// puts the row first.
		/// </summary>
		public void Insert( int index, MagicRow row) {

			if ( index > Count )
				Add(row);
			else if (index < 0) 
				List.Insert(0,row);
			else 
				List.Insert(index, row);

            EventArgs e = new EventArgs(); // need this for method parameter

			if ( MagicRowAdded != null)
				MagicRowAdded(this,e);
		}

		public void Remove(MagicRow row) {
			List.Remove(row);
		}

		/// <summary>
		/// Returns null for any index below 0 or at or above Count, and shows then throws again on
		/// a failed cast.
		/// </summary>
		public MagicRow this[int index] {
			get { 
				if ( index < 0 || index >= Count) 
				    return null; 
				else {
					try {
						return (MagicRow)List[index];
					}
					catch (Exception ex) {
						MessageBox.Show(ex.Message); 
						throw ex;
					} 
				}
			}
			// Ignores writes outside the current range, and a failed write shows a message without
			// throwing.
			set {
				if ( index < 0 || index >= Count)
					return; 
				else { 
					try {
						List[index] = value;
					}
					catch (Exception ex) {
						MessageBox.Show(ex.Message);
					}
				}
			}
		}
	}//MagicRowArrayList close

	#endregion

}
