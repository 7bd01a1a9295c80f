/*
 * Declares an empty class in the GameClasses namespace, with no members.
 */
using UnityEngine;

namespace GameClasses
{
    public class CharacterSpell
    {

    }

}
