/// <summary>
/// Tags a parsed node's value kind; NULL is 0, and the three HitObjects members close the list.
/// </summary>
public enum NodeValueType
{
    NodeValueType_NULL,
    NodeValueType_String,
    NodeValueType_StringArray,
    NodeValueType_KeyValue,
    NodeValueType_ComboColor,
    NodeValueType_Events,
    NodeValueType_TimingPoints,
    NodeValueType_HitObjects_Circle,
    NodeValueType_HitObjects_Slider,
    NodeValueType_HitObjects_Spinner
}
