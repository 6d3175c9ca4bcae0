/*
 * Pairs two aspect types by setting the First and Second members it inherits from Pair.
 */
using Agenda.Utilities;

namespace Agenda.Aspects
{
    public class AspectTypePair : Pair<AspectType, AspectType>
    {
        public AspectTypePair(AspectType first, AspectType second)
        {
            First = first;
            Second = second;
        }
    }
}
