/*
 * Turns text into one node per line, split on '#'. The part before the first '#' is the content,
 * the next part is an integer correctIndex, and index is the zero-based line number. For example,
 * "Q#2" gives content "Q" and correctIndex 2.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class QuestionLibParser{
	
	private bool multiLineComments;
	
	public QuestionLibParser(){
	}
	public List<QuestionLibNode> parse(string text){
		List<QuestionLibNode> questionLibNodes = new List<QuestionLibNode>();
		StringReader reader = new StringReader(text); 
		string lineText;
		int lineIndex = 0;
		while((lineText = reader.ReadLine ()) != null){
			string[] splitedLine = lineText.Split('#');
			QuestionLibNode node = new QuestionLibNode();
			node.index = lineIndex ++;
			node.content = splitedLine[0];
			// A line with no '#' makes splitedLine[1] throw, and text that is not a number makes
			// int.Parse throw.
			node.correctIndex = int.Parse(splitedLine[1]);
			questionLibNodes.Add(node);
		}
		
		return questionLibNodes;
	}
}
