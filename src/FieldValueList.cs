/*
 * A list of FieldValue2 values that adds nothing to List.
 */
using System.Collections.Generic;

public sealed class FieldValueList : List<FieldValue2>
{
}
