/*
 * Looks up a character shape by id in a shared static table, and returns a new default shape for
 * ids it does not know.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Shapes {

	public static Dictionary<string, CharacterShape> data;

	public static CharacterShape GetShape (string _id) {

		// data must be assigned before the first call.
		if (data.ContainsKey (_id)) {
			return data [_id];
		}

		return new CharacterShape();
	
	}

}
