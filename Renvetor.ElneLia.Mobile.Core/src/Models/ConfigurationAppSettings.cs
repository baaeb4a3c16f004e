/*
 * Plain nested classes shaped like a configuration, appSettings and add key-value tree, from Root
 * down to Add, onto which a parsed settings document can be bound; they hold data only and build
 * no lists of their own.
 */
using System.Collections.Generic;


namespace Renvetor.ElneLia.Mobile.Core.Models
{
    public class Add
    {
        public string _key { get; set; }
        public string _value { get; set; }
    }

    public class AppSetting
    {
        public List<Add> add { get; set; }
    }

    public class Configuration
    {
        public AppSetting appSettings { get; set; }
    }

    public class Root
    {
        public Configuration configuration { get; set; }
    }
}
