/*
 * Keeps a global registry of colors, where each new instance gets an ID from its RGBA components
 * plus the next sequential index and can then be looked up by ID, Color or index. Each instance
 * also keeps its own list of matching colors, added as objects or by registry index, from which
 * one is drawn at random.
 */
using System.Collections;
 using System.Collections.Generic;
 using System;
 using UnityEngine;
 
 public class CustomColor
 {
 
     private readonly int index;
     private readonly string id;
     private readonly Color color;
 
     private List<CustomColor> matchingColors = new List<CustomColor>();
     /// <summary>
     /// A second color with the same components replaces the first instance here.
     /// </summary>
     private static Dictionary<string, CustomColor> colorRepo = new Dictionary<string, CustomColor>();
     /// <summary>
     /// Keys run from 0 to counter - 1 with no gaps, since only addToRepo adds entries.
     /// </summary>
     private static Dictionary<int, String> indexToID = new Dictionary<int, String>();
     private static int counter = 0;
 
     /// <summary>
     /// Registration comes last, after the ID is set; a null list adds no matches.
     /// </summary>
     public CustomColor(Color color, List<CustomColor> matchingColors = null)
     {
         this.id = constructID(color);
         this.color = color;
         this.addMatchingColors(matchingColors);
         addToRepo(this);
     }
 
     public Color getColor()
     {
         return color;
     }
 
     public String getID()
     {
         return id;
     }
 
     public void addMatchingColor(CustomColor color)
     {
         // Null and repeated objects are ignored, so each match appears once.
         if (color != null && !matchingColors.Contains(color))
         {
             matchingColors.Add(color);
         }
     }
 
     public void addMatchingColors(List<CustomColor> customColors)
     {
         if (customColors != null)
         {
             foreach (var color in customColors)
             {
                 addMatchingColor(color);
             }
         }
     }
 
     public void addMatchingColor(int colorIndex)
     {
         // Only indices already handed out by addToRepo are accepted.
         if (colorIndex >= 0 && colorIndex < counter)
         {
             string id = indexToID[colorIndex];
             if (colorRepo.ContainsKey(id))
             {
                 addMatchingColor(colorRepo[id]);
             }
             else
             {
                 Debug.LogWarning("Invalid color Id " + id);
             }
         }
         else
         {
             Debug.LogWarning("Invalid color Index " + colorIndex);
         }
     }
 
     public void addMatchingColors(List<int> indices)
     {
         if (indices != null)
         {
             foreach (var index in indices)
             {
                 addMatchingColor(index);
             }
         }
     }
 
     public CustomColor getRandomMatchingColor()
     {
         int colorIndex = generateRandomColor(matchingColors);
         if (colorIndex == -1)
         {
             return null;
         }
         return matchingColors[colorIndex];
     }
 
     public static String constructID(Color color)
     {
         // Two Colors with identical components share an ID, e.g. opaque red gives "1_0_0_1".
         return color.r + "_" + color.g + "_" + color.b + "_" + color.a;
     }
 
     private static void addToRepo(CustomColor color)
     {
         colorRepo[color.getID()] = color;
         // A new index is taken even for an existing ID, so two equal colors get two indices that
         // both resolve to the latest instance.
         indexToID[counter] = color.getID();
         counter += 1;
     }
 
     public static CustomColor getColor(String id)
     {
         if (!String.IsNullOrEmpty(id) && colorRepo.ContainsKey(id))
         {
             return colorRepo[id];
         }
         return null;
     }
 
     public static CustomColor getColor(Color color)
     {
         string id = constructID(color);
         return getColor(id);
     }
 
     public static CustomColor getColor(int colorIndex)
     {
         // Negatives and counter itself fall through to the key check and log a warning.
         if (colorIndex > counter)
             return null;
         if (indexToID.ContainsKey(colorIndex))
         {
             string id = indexToID[colorIndex];
             return getColor(id);
         }
         else
         {
             Debug.LogWarning("Invalid color Index " + colorIndex);
         }
         return null;
     }
 
     public static CustomColor generateRandomColor()
     {
 		// The keys are exactly 0 to counter - 1, so any position drawn is also a valid key.
 		int colorIndex = generateRandomColor(indexToID.Keys);
 		if (colorIndex == -1)
 		{ 
			return null;
		}
		string id = indexToID[colorIndex];
        return colorRepo[id];
     }
 
 	private static int generateRandomColor(ICollection collection)
     {
		if (collection == null || collection.Count == 0)
		{
			return -1;
		}
         // Integer Range excludes its upper bound, giving 0 to Count - 1.
         int colorIndex = UnityEngine.Random.Range(0, collection.Count);
         return colorIndex;
     }
 
 }
