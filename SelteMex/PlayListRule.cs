/*
 * Holds one smart playlist rule as five independent settings, each kept in a private field with a
 * default and exposed through a plain get/set property with no checks. The three nested enums
 * limit where a match sits, what is tested and how it is compared, while the value is free text.
 * ToString is the only logic: it joins the settings in a fixed order (sense, position, subject,
 * relation, value) separated by pipes, so a new rule prints as True|Contains|Track|Is| with
 * nothing after the last pipe.
 */
namespace SelteMex
{
   /// <summary>
   /// PlayListRule formalizes a Seltemex smart playlist rule.  
   /// A set of rules define a smart playlist
   /// </summary>
   public class PlayListRule
   {
      public enum Position { beginsWith, contains, endsWith }
      public enum Relation { IS, isLike, lessThan, greaterThan, }
      /// <summary>
      /// Adding a member here also needs a matching case in ToString, or that subject prints as
      /// nothing.
      /// </summary>
      public enum Subject { track, artist, album, personalTag, personalArtistTag,personalTrackTag, communityTag, communityArtistTag, communityTrackTag, year}

      /// <summary>
      /// The defaults make a fresh rule a positive contains test on the track against an empty
      /// value.
      /// </summary>
      private bool rSense = true;
      private Position rPosition = Position.contains;
      private Subject rSubject = Subject.track;
      private Relation rRelation = Relation.IS;
      private string rValue = string.Empty;

      public bool RSense
      {
         get
         {
            return rSense;
         }
         set
         {
            rSense = value;
         }
      }

      public Position RPosition
      {
         get
         {
            return rPosition;
         }
         set
         {
            rPosition = value;
         }
      }

      public Subject RSubject
      {
         get
         {
            return rSubject;
         }
         set
         {
            rSubject = value;
         }
      }

      public Relation RRelation
      {
         get
         {
            return rRelation;
         }
         set
         {
            rRelation = value;
         }
      }

      public string RValue
      {
         get
         {
            return rValue;
         }
         set
         {
            rValue = value;
         }
      }

      /// <summary>
      /// Provide a decent ToString for debug purposes
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         // 200 is only the starting capacity; the builder grows if the value is long.
         System.Text.StringBuilder stringBuild = new System.Text.StringBuilder(200);
         // bool.ToString yields True or False, so the first field is always one of those two
         // words.
         stringBuild.Append(rSense.ToString());
         stringBuild.Append("|");
         // Each switch maps its enum to a capitalised name; a value cast from an int outside the
         // enum matches no case and leaves two pipes side by side.
         switch (rPosition)
         {
            case Position.beginsWith:
            {
               stringBuild.Append("BeginsWith");
               break;
            }
            case Position.contains:
            {
               stringBuild.Append("Contains");
               break;
            }
            case Position.endsWith:
            {
               stringBuild.Append("EndsWith");
               break;
            }
         }
         stringBuild.Append("|");
         switch (rSubject)
         {
            case Subject.album:
            {
               stringBuild.Append("Album");
               break;
            }
            case Subject.artist:
            {
               stringBuild.Append("Artist");
               break;
            }
            case Subject.communityArtistTag:
            {
               stringBuild.Append("CommunityArtistTag");
               break;
            }
            case Subject.communityTag:
            {
               stringBuild.Append("CommunityTag");
               break;
            }
            case Subject.communityTrackTag:
            {
               stringBuild.Append("CommunityTrackTag");
               break;
            }
            case Subject.personalArtistTag:
            {
               stringBuild.Append("PersonalArtistTag");
               break;
            }
            case Subject.personalTag:
            {
               stringBuild.Append("PersonalTag");
               break;
            }
            case Subject.personalTrackTag:
            {
               stringBuild.Append("PersonalTrackTag");
               break;
            }
            case Subject.track:
            {
               stringBuild.Append("Track");
               break;
            }
            case Subject.year:
            {
               stringBuild.Append("Year");
               break;
            }               
         }
         stringBuild.Append("|");
         switch (rRelation)
         {
            case Relation.greaterThan:
            {
               stringBuild.Append("GreaterThan");
               break;
            }
            case Relation.IS:
            {
               // IS prints as Is, not in upper case like its enum name.
               stringBuild.Append("Is");
               break;
            }
            case Relation.isLike:
            {
               stringBuild.Append("IsLike");
               break;
            }
            case Relation.lessThan:
            {
               stringBuild.Append("LessThan");
               break;
            }
         }
         stringBuild.Append("|");
         // The value is appended as it stands, so a pipe inside it cannot be told apart from a
         // separator, and a null value adds nothing.
         stringBuild.Append(rValue);
         return stringBuild.ToString();
      }
   }
}
