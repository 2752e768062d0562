/*
 * Parses osu-format chart text into named sections, each a NodeContent held in mListNodes. A load
 * clears the list, feeds the chart text and then an optional config text through
 * ParserStringArray, and finally derives slider move times from the Difficulty, TimingPoints and
 * HitObjects sections. Section lookups strip brackets, so "[TimingPoints]" and "TimingPoints" find
 * the same node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotesParser {

    private int mNotesVersion = 0;
    private List<NodeContent> mListNodes;
    private string NotesHead = "osu file format v"; //ex:osu file format v6

    public NotesParser() {
        mListNodes = new List<NodeContent>();
    }

    public bool LoadConfigFile(WWW wwwOSU,WWW wwwCFG){
        mListNodes.Clear();

        // Missing or empty text is skipped without failing.
        if(wwwOSU != null && wwwOSU.text != null && wwwOSU.text.Length > 0){
            string[] strArray = wwwOSU.text.Split(new char[]{'\n'});
            bool b = ParserStringArray(strArray);
            if(!b){
                return false;
            }
        }
        // The config text is parsed after the chart into the same section list, so a section
        // header it repeats continues the chart's existing section.
        if(wwwCFG != null && wwwCFG.text != null && wwwCFG.text.Length > 0){
            string[] tmpStrArray = wwwCFG.text.Split(new char[]{'\n'});
            bool b = ParserStringArray(tmpStrArray);
            if(!b){
                return false;
            }
        }

        // Runs after both texts, so difficulty and timing values from either one are available.
        PretreatmentHitObjects();

        return true;
    }

    public bool LoadConfigFile(string wwwOSU, string wwwCFG) {
        mListNodes.Clear();

        if (!string.IsNullOrEmpty(wwwOSU)) {
            // Each argument goes through MyUIKit.GetSongTxt to get the text, and an empty result
            // is skipped like a missing file.
            string osu = MyUIKit.GetSongTxt(wwwOSU);
            if (!string.IsNullOrEmpty(osu)) {
                string[] strArray = osu.Split(new char[]{'\n'});
                bool isSuccess = ParserStringArray(strArray);
                if (!isSuccess) {
                    return false;
                }
            }
        }

        if (!string.IsNullOrEmpty(wwwCFG)) {
            string txtCfg = MyUIKit.GetSongTxt(wwwCFG);
            if (!string.IsNullOrEmpty(txtCfg)) {
                string[] tmpStrArray = txtCfg.Split(new char[]{'\n'});
                bool isSuccess = ParserStringArray(tmpStrArray);
                if (!isSuccess) {
                    return false;
                }
            }
        }

        PretreatmentHitObjects();

        return true;
    }

    /// <summary>
    /// Despite its name, it reorders nothing: it logs each timing point's field count and first six
    /// fields, and GetStringValue gives blanks for missing fields.
    /// </summary>
    private void PretreatmentTimingPointsSort(){
        NodeContent timingPointsNC = GetNodeContent(NodeTimingPoints.TAG_NODE_NAME);
        timingPointsNC.ResetCursor();
        while(timingPointsNC.HasNext()){
            ContentTimingPoints contentTimingPoints = (ContentTimingPoints)timingPointsNC.Next();
            Debug.Log("TimingPoints Values Len:"+contentTimingPoints.mArrayValues.mValue.Length);
            Debug.Log("TimingPoints Value:"+contentTimingPoints.mArrayValues.GetStringValue(0));
            Debug.Log("TimingPoints Value:"+contentTimingPoints.mArrayValues.GetStringValue(1));
            Debug.Log("TimingPoints Value:"+contentTimingPoints.mArrayValues.GetStringValue(2));
            Debug.Log("TimingPoints Value:"+contentTimingPoints.mArrayValues.GetStringValue(3));
            Debug.Log("TimingPoints Value:"+contentTimingPoints.mArrayValues.GetStringValue(4));
            Debug.Log("TimingPoints Value:"+contentTimingPoints.mArrayValues.GetStringValue(5));
        }
    }

    private void PretreatmentHitObjects(){
        NodeContent nodeDifficulty = GetNodeContent(NodeDifficulty.TAG_NODE_NAME);
        // Without a Difficulty section, no move times are computed.
        if(nodeDifficulty == null){
            return ;
        }
        float sliderMultiplier = nodeDifficulty.GetFloatValueByKey("SliderMultiplier");
        float sliderTickRate = nodeDifficulty.GetFloatValueByKey("SliderTickRate");

        NodeContent nodeTimingPoints = GetNodeContent(NodeTimingPoints.TAG_NODE_NAME);
        List<ContentValue> listTimingPoints = nodeTimingPoints.getListContent();

        NodeContent nodeHitObjects = GetNodeContent(NodeHitObjects.TAG_NODE_NAME);
        nodeHitObjects.ResetCursor();
        while(nodeHitObjects.HasNext()){
            ContentValue contentValue = nodeHitObjects.Next();
            if(contentValue!=null && contentValue.mHitObjectsValues!=null){
                // Objects without hit-object values are skipped; calcMoveTime itself returns early
                // for a zero slider length.
                contentValue.mHitObjectsValues.calcMoveTime(listTimingPoints,sliderMultiplier,sliderTickRate);
            }
        }
    }

    public bool ParserStringArray(string[] arrayString){
        if(arrayString == null){
            return false;
        }
        NodeContent tmpNodeContent = null;
        for(int i=0;i<arrayString.Length;i++){
            // Trim also drops the '\r' left over when Windows line endings are split on '\n'.
            string tmpLine = arrayString[i].Trim();
            if(tmpLine == null || tmpLine.Length == 0){
                // A blank line closes the current section, so content lines after it are ignored
                // until the next header.
                tmpNodeContent = null;
                continue;
            }
            // Comment lines are skipped without closing the section.
            if(tmpLine.StartsWith("//")){
                continue;
            }
            if(tmpLine.StartsWith(NotesHead)){
                SetNotesVersion(tmpLine);
            }

            // A header already seen reuses its node, so a repeated section continues the existing
            // one; otherwise the factory may create a new node.
            NodeContent nc = GetNodeContent(tmpLine);
            if(nc == null){
                nc = NodeContentFactory(tmpLine);
            }
            if(nc != null){
                mListNodes.Add(nc);
                tmpNodeContent = nc;
                continue;
            }else{
                // Non-header lines go to the open section; with none open they are dropped.
                if(tmpNodeContent != null){
                    tmpNodeContent.parse(tmpLine, true);
                }
            }
        }
        // Only a null array fails; malformed lines never make this return false.
        return true;
    }

    private NodeContent NodeContentFactory(string text){
        if(text == null || text.Length == 0){
            return null;
        }

        // Tags are tried in this fixed order and the first match wins; an unmatched line yields
        // null and is treated as content.
        if(NodeGeneral.isEqualsTag(text)){
            return new NodeGeneral();
        }else if(NodeEditor.isEqualsTag(text)){
            return new NodeEditor();
        }else if(NodeMetadata.isEqualsTag(text)){
            return new NodeMetadata();
        }else if(NodeDifficulty.isEqualsTag(text)){
            return new NodeDifficulty();
        }else if(NodeEvents.isEqualsTag(text)){
            return new NodeEvents();
        }else if(NodeTimingPoints.isEqualsTag(text)){
            return new NodeTimingPoints();
        }else if(NodeHitObjects.isEqualsTag(text)){
            return new NodeHitObjects();
        }else if(NodeColours.isEqualsTag(text)){
            return new NodeColours();
        }else if(NodeAnimation.isEqualsTag(text)){
            return new NodeAnimation();
        }else if(NodeImageRes.isEqualsTag(text)){
            return new NodeImageRes();
        }else if(NodeClimax.isEqualsTag(text)){
            return new NodeClimax();
        }

        return null;
    }

    public NodeContent GetNodeContent(string tag){//Value $tag = "[TimingPoints]".  or "TimingPoints".
        if(tag == null || tag.Length == 0){
            return null;
        }
        tag = tag.Trim();
        // Every bracket is removed, not just the outer pair, and the result must match NodeName
        // exactly, case included.
        tag = tag.Replace("[", string.Empty);
        tag = tag.Replace("]", string.Empty);

        // A linear search returns the first node with that name.
        for(int i=0;i<mListNodes.Count;i++){
            NodeContent nodeContent = mListNodes[i];
            if(nodeContent.NodeName.Equals(tag)){
                return nodeContent;
            }
        }

        return null;
    }

    public bool IsExistNodeContent(string tag){//Value $tag = "[TimingPoints]".  or "TimingPoints".
        if(tag == null || tag.Length == 0){
            return false;
        }
        tag = tag.Trim();
        tag = tag.Replace("[", string.Empty);
        tag = tag.Replace("]", string.Empty);

        NodeContent nodeContent = GetNodeContent(tag);
        if(nodeContent == null){
            return false;
        }
        return true;
    }

    private void SetNotesVersion(string strLine){
        if(strLine == null || strLine.Length <= NotesHead.Length){
            return ;
        }
        // For "osu file format v6" the text after the prefix is "6", giving version 6; a
        // non-numeric suffix makes int.Parse throw.
        mNotesVersion = int.Parse( strLine.Substring(NotesHead.Length) );

    }

    public int GetNotesVersion(){
        return mNotesVersion;
    }
}
