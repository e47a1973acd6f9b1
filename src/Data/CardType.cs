/*
 * Defines five fixed card types, each with a numeric Id, a Code and a DisplayName, and lookups
 * that scan AllTypes for a match. The constructor is private, so only these static instances exist
 * and they can be compared by reference. When nothing matches, each lookup writes a console
 * message and returns null instead of throwing.
 */
using System.Collections.Generic;

namespace Evvovex.Data
{
    public class CardType
    {
        public static readonly CardType QCWalk = new CardType(1, "QCWalk", "QC Walk");
        public static readonly CardType RFI = new CardType(2, "RFI", "RFI");
        public static readonly CardType PunchList = new CardType(3, "PunchList", "Punch List");
        public static readonly CardType Issue = new CardType(4, "Issue", "Issue");
        public static readonly CardType ProjectJournal = new CardType(5, "Project Journal", "Project Journal");
        /// <summary>
        /// Every lookup walks this list in order, so a type missing from it could never be found.
        /// </summary>
        public static readonly List<CardType> AllTypes = new List<CardType> { QCWalk, RFI, PunchList, Issue, ProjectJournal };
        public int Id { get; private set; }
        public string Code { get; private set; }
        public string DisplayName { get; private set; }

        public static CardType ByID(int id)
        {
            foreach (CardType cardType in AllTypes)
            {
                if (cardType.Id == id)
                {
                    return cardType;
                }
            }
            System.Console.WriteLine(string.Format("No CardType found with ID {0}", id));
            return null;
        }

        /// <summary>
        /// Parses the text first, so non-numeric input such as "abc" makes int.Parse throw rather
        /// than return null.
        /// </summary>
        public static CardType ByID(string id)
        {
            return ByID(int.Parse(id));
        }

        public static CardType ByCode(string code)
        {
            foreach (CardType cardType in AllTypes)
            {
                if (cardType.Code == code)
                {
                    return cardType;
                }
            }
            System.Console.WriteLine("No CardType found with ID " + code);
            return null;
        }

        /// <summary>
        /// Matches the human-readable name exactly and case-sensitively: "Punch List" gives
        /// PunchList but "PunchList" gives null. SiteCards reads its type through this method.
        /// </summary>
        public static CardType ByDisplay(string displayName)
        {
            foreach (CardType cardType in AllTypes)
            {
                if (cardType.DisplayName == displayName)
                {
                    return cardType;
                }
            }
            System.Console.WriteLine("No CardType found with ID " + displayName);
            return null;
        }

        private CardType(int id, string code, string displayName)
        {
            Id = id;
            Code = code;
            DisplayName = displayName;
        }
    }
}
