/*
 * Defines four fixed item statuses, each with an Id, a Code and an IsActive flag that is true for
 * all of them. Lookups by id or code throw when nothing matches. The private constructor keeps
 * these the only instances, so they compare by reference.
 */
using System;
using System.Collections.Generic;

namespace Evvovex.Data
{
    public class ListItemStatus
    {
        public static readonly ListItemStatus Unchecked = new ListItemStatus(1, "Unchecked", true);
        public static readonly ListItemStatus Pass = new ListItemStatus(2, "Pass", true);
        public static readonly ListItemStatus Fail = new ListItemStatus(3, "Fail", true);
        public static readonly ListItemStatus Skip = new ListItemStatus(4, "Skip", true);
        /// <summary>
        /// Skip is not in this list, so ByID(4) and ByCode("Skip") throw even though Skip exists.
        /// ListItemUpdate compares against Skip directly instead.
        /// </summary>
        public static readonly List<ListItemStatus> AllStatuses = new List<ListItemStatus>
        {
            Unchecked,
            Pass,
            Fail
        };
        public int Id { get; private set; }
        public string Code { get; private set; }
        public bool IsActive { get; private set; }
        public static ListItemStatus ByID(int id)
        {
            foreach (ListItemStatus status in AllStatuses)
            {
                if (status.Id == id)
                {
                    return status;
                }
            }
            throw new Exception(string.Format("No ListItemStatus found with id {0}.", id));
        }

        /// <summary>
        /// Non-numeric text makes int.Parse throw before the lookup runs.
        /// </summary>
        public static ListItemStatus ByID(string id)
        {
            return ByID(int.Parse(id));
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "pass" throws while "Pass" returns Pass.
        /// </summary>
        public static ListItemStatus ByCode(string code)
        {
            foreach (ListItemStatus status in AllStatuses)
            {
                if (status.Code == code)
                {
                    return status;
                }
            }
            throw new Exception("No ListItemStatus found with code " + code + ".");
        }

        private ListItemStatus(int id, string code, bool isActive)
        {
            Id = id;
            Code = code;
            IsActive = isActive;
        }
    }
}
