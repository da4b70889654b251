/*
 * Plain data holders for animation: events tagged as property changes or commands, per-element
 * property sets keyed by name, and commands pairing a graphics event id with a name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

internal enum AnimationEventType
{
    UNKNOWN,
    PROPERTY,
    COMMAND
}
internal enum AnimationPropertyType
{
    UNKNOWN,
    GEOM,
    DATA
}

internal class AnimationEvent
{
    public AnimationEventType type;
    public String property;
    public String key;
    public String value;
    public Int32 forceUpdate;

    public AnimationEvent()
    {
        // An Int32 field already defaults to zero; this line only states it.
        forceUpdate = 0;
    }
}
internal class AnimationProperty
{
    public String element;
    public Dictionary<String, String> properties;
    public AnimationPropertyType type;
}
internal class AnimationCommand
{
    public GraphicsEngine.GraphicsEventType commandId;
    public String friendlyName;
}
internal class TitleDataUtil
{
    public TitleDataUtil()
    {
    }
}
