/*
 * Empty PropertyAttribute, so it only marks serialized fields for editor code.
 */
using UnityEngine;

public class I18nAttribute : PropertyAttribute
{
}
