/*
 * Parameterless strange Signal subclass whose own type lets the injector tell it apart from other
 * signals.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace MiroLor.Blitz
{
    public class Signal_StartContext : Signal
    {
    }
}
