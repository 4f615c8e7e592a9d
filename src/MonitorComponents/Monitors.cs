/*
 * Keeps one lazily created, process-wide list of Monitor objects that callers add to and remove
 * from.
 */
using System.Collections.Generic;

namespace MonitorComponents
{
    public class Monitors
    {
        static Monitors instance = null;

        public static Monitors Instance { 
            get {
                if(instance == null)
                {
                    instance = new Monitors();
                }
                return instance; } 
        }  

        List<Monitor> monitors = new List<Monitor>();

        /// <summary>
        /// Returns the live list itself, not a copy, so caller changes affect every user.
        /// </summary>
        public List<Monitor> All
        {
            get
            {
                return monitors;
            }
        }

        public void Add(Monitor monitor)
        {
            monitors.Add(monitor);
        }
        public void Remove(Monitor monitor)
        {
            // List.Remove drops only the first match, so a Monitor added twice stays listed once.
            monitors.Remove(monitor);
        }
    }
}
