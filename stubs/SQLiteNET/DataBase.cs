namespace SQLiteNET { }
