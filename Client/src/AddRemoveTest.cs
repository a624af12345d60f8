/*
 * Times how long moving one GameObject between two parents takes as the first parent's child count
 * grows, and logs one measurement per pass.
 */
using System;
using UnityEngine;
using Domain;

public class AddRemoveTest : MonoBehaviour {
   public AddRemoveTest() {
   }

   void Start() {
      int count = 5;
      int iterations = 10000;
      GameObject otherParent = new GameObject();
      GameObject parent = new GameObject();
      MyRandom rnd = new MyRandom();
      GameObject child = null;
      GameObject picked = null;

      for (int i = 0; i < 10; i++) {
         // add more children with random names
         for (int j = 0; j < count; j++) {
            child = new GameObject();
            child.name = rnd.Next().ToString();
            child.transform.parent = parent.transform;
         }

         // pick a child from the middle
         int countdown = count / 2;
         // countdown starts at count/2, so the pick is the child at index count/2 - 1: the second
         // of 5, or the fifth of 10.
         foreach (Transform t in parent.transform) {
            if (--countdown < 1) {
               picked = t.gameObject;
               break;
            }
         }

         // time moving the child back and forth between parents
         DateTime start = DateTime.UtcNow;
         for (int k = 0; k < iterations; k++) {
            picked.transform.parent = otherParent.transform;
            picked.transform.parent = parent.transform;
         }
         DateTime end = DateTime.UtcNow;

         double ms = (end - start).TotalMilliseconds;
         // count is only this pass's additions; children persist across passes, so parent actually
         // holds 5, then 15, then 35 and so on.
         Debug.Log("MS: " + count + " -- " + ms);

         count *= 2;
      }
   }

   void Update() {
   }
}
