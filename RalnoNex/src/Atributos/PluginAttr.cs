/*
 * An attribute that tags any code element with a plugin number and may be applied several times to
 * the same element. The Plugin enum constructor stores the enum's integer value.
 */
using System;

namespace RalnoNex.Atributos
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class PluginAttr : Attribute
    {
        public PluginAttr(int pluginP)
        {
            plugin = pluginP;
        }

        public PluginAttr(Enums.Plugin pluginP)
            : this((int)pluginP)
        {
        }

        private int plugin;
        public int Plugin
        {
            get
            {
                return plugin;
            }

            set
            {
                plugin = value;
            }
        }
    }
}
