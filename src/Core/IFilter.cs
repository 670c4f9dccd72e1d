/*
 * Keeps a set of integer ids and answers whether an id is in it. Adding an id that is already
 * present or removing one that is absent leaves the set unchanged.
 */
using Core;
using Core.Systems;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


namespace Core
{
    public class IFilter        //for checking if a int exists in the HashSet
    {
        HashSet<int> interactors = new HashSet<int>();

        public void Reset()
        {
            interactors.Clear();
        }

        public void AddInteractors(params int[] ids)
        {
            foreach (int i in ids)
                interactors.Add(i);
        }

        public void RemoveInteractors(params int[] ids)
        {
            foreach (int i in ids)
                interactors.Remove(i);
        }

        /// <summary>
        /// An empty filter matches nothing, so callers that treat empty as "accept all" must check
        /// IsEmpty first.
        /// </summary>
        public bool IsMatch(int id)
        {
            return interactors.Contains(id);
        }

        public bool IsEmpty()
        {
            return interactors.Count == 0;
        }

    }
}
