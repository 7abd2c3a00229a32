/*
 * Pairs a list of slot numbers with a state-loaded listener and, when constructed, registers the
 * instance in a shared static map under a key built from those slots.
 */
using GooglePlayGames.BasicApi;
 using System.Collections.Generic;
 using System;
 
 public class CloudDataObject
 {
 
     private OnStateLoadedListener listener;
     
     public static Dictionary<string, CloudDataObject> dataObjectsMap = new Dictionary<string, CloudDataObject>();
     private readonly List<int> slotNumbers = new List<int>();
 
     public CloudDataObject(List<int> slotNumbers, OnStateLoadedListener listener)
     {
         this.slotNumbers = slotNumbers;
         this.listener = listener;
         String key = string.Empty;
         // Slots are joined as decimal text in list order, so slots 1 and 2 give key "12"; an
         // equal key replaces the earlier entry.
         foreach (int slot in slotNumbers)
         {
             key += slot;
         }
         dataObjectsMap[key] = this;
     }
 
     public List<int> getSlots()
     {
         return slotNumbers;
     }
 
     public OnStateLoadedListener getListener()
     {
         return listener;
     }
 }
