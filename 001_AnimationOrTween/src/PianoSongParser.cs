/*
 * Turns song text into rows of four lane slots, skipping blank lines and comments.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class PianoSongParser {
	
	private bool multiLineComments = false;
	
	public List<PianoSongNode[]> parseSong(string text) {
		List<PianoSongNode[]> result = new List<PianoSongNode[]>();
		StringReader reader = new StringReader(text);
		string line;
		while ((line = reader.ReadLine()) != null) {
			if (line.Trim().Equals(string.Empty)) {
				continue;
			}
			if (line.Trim().StartsWith("/*")) {
				multiLineComments = true;
			}
			if (line.Trim().EndsWith("*/")) {
				multiLineComments = false;
				continue;
			}
			
			if (multiLineComments) {
				continue;
			}
			
			if (line.Trim().StartsWith("//")) {
				continue;
			}
			
			result.Add(parseLine(line));
		}
		return result;
	}
	
	private PianoSongNode[] parseLine(string line) {
		PianoSongNode[] nodes = new PianoSongNode[4];
		// Lines of five characters or fewer are rests, so even "a;;;" yields an empty row.
		if (line.Length <= 5) {
			return nodes;
		}
		string[] splittedString = line.Split(';');
		// Any field count other than four also gives an empty row; "a; ;c;d" gives notes on lanes
		// 0, 2 and 3.
		if (splittedString.Length == 4) {
			for (int i = 0; i < 4; i++) {
				if (!splittedString[i].Trim().Equals(string.Empty)) {
					nodes[i] = new PianoSongNode(splittedString[i].Trim());
					nodes[i].index = i;
				}
			}
		}
		return nodes;
	}
}
