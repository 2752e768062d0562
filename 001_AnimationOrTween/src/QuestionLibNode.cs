/*
 * One loaded question: its text and which answer index is correct.
 */
using UnityEngine;

public class QuestionLibNode {
    public int index;
    public string content;
    public int correctIndex;
}
