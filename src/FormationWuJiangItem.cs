/*
 * List item specialised for FormationWuJiangEx formation data.
 */
using UnityEngine;

public sealed class FormationWuJiangItem : FormationBaseListItem<FormationWuJiangEx>
{
}
