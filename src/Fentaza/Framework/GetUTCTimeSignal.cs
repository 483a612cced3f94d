/*
 * Signal carrying the callback that receives the server UTC time or null.
 */
using System;
using strange.extensions.signal.impl;

namespace Fentaza.Framework
{
    public class GetUTCTimeSignal : Signal<Action<DateTime?>>
    {
        
    }
}
