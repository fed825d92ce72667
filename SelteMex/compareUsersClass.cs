using System;
using System.Collections;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for compareUsersClass.
	/// </summary>
	public class compareUsersClass: IComparer
	{
		/// <summary>
		/// called to compare MSUser objects for sorting
		/// </summary>
		/// <param name="obj1">first object to compare</param>
		/// <param name="obj2">second object to compare</param>
		/// <returns>-1 if obj1 less than obj2; 1 if obj1 greater than obj2; 0 if equal</returns>
		int IComparer.Compare(Object obj1, Object obj2 )
		{
			// Each user sorts by alias when it is not empty, else by name, so aliased and
			// unaliased users interleave in one case-insensitive order. Anything that is not an
			// MSUser throws InvalidCastException here.
			MSUser user1 = (MSUser)obj1;
			MSUser user2 = (MSUser)obj2;
			
			//pretty simple...if both have aliases then just compare
			if(user1.Alias!=String.Empty)
			{
				//user1 has alias...if user2 has alias too then compare
				if(user2.Alias!=String.Empty)
				{
					// CaseInsensitiveComparer uses the current culture, so the order can change
					// with the user's locale.
					return new CaseInsensitiveComparer().Compare( user1.Alias, user2.Alias );
				}
				else
				{
					return new CaseInsensitiveComparer().Compare( user1.Alias, user2.Name );
				}
			}
			else
			{
				//user1 doesn't have alias
				if(user2.Alias!=String.Empty)
				{
					return new CaseInsensitiveComparer().Compare( user1.Name, user2.Alias );
				}
				else
				{
					return new CaseInsensitiveComparer().Compare( user1.Name, user2.Name );
				}
			}
		}
	}
}
