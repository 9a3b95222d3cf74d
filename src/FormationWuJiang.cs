/*
 * Formation slot view specialised for FormationWuJiangEx data.
 */
using UnityEngine;

public sealed class FormationWuJiang : FormationBaseWuJiang<FormationWuJiangEx>
{

}
