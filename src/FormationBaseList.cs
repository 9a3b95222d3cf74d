/*
 * Specialises ListBase for formation rows of any FormationWuJiangEx subtype.
 */
using UnityEngine;

public class FormationBaseList<T> : ListBase<FormationWuJiangExt<T>> where T : FormationWuJiangEx
{

}
