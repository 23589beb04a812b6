/*
 * Translates WinForms text from the language.xml file in the application folder, where each entry
 * holds a form name and a list of control names with their texts. Load deserializes that list
 * once. Populate applies the matching entry to a form, menus first and then controls. When no
 * entry matches, Populate records the form's current texts, adds them to the list and writes the
 * whole list back to the file. Menu items have no names of their own, so both directions number
 * them MenuItem0, MenuItem1 and so on in the same depth-first order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using NorleRio;

namespace SolneLor
{
    [Serializable()]
    public class FormControl
    {
        public string Name;
        public string Text;
    }

    [Serializable()]
    public class FormClass
    {
        public String Name;
        public FormControl[] Controls;

        public static List<FormClass> Load()
        {
            // Load localization file
            string locPath = string.Format("{0}language.xml", FileUtil.ApplicationPath());
            List<FormClass> data = new List<FormClass>();
            if (File.Exists(locPath))
                data = (List<FormClass>)Global.DeserializeObject(locPath, data.GetType());
            else
                Global.log.Add("Warning! Cannot find file language.xml");
            return data;
        }

        public static void Populate(List<FormClass> fclass, Form frm)
        {
            bool found = false;
            foreach (FormClass fc in fclass)
            {
                if (fc.Name.Equals(frm.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    //found form
                    if (frm.Menu != null)
                    {
                        int nameNdx = 0;
                        // The counter is passed by reference so that numbering carries on across
                        // submenus, following the order GetMenus used.
                        SetMenuItems(ref nameNdx, frm.Menu.MenuItems, fc.Controls);
                    }
                    SetControls(frm, fc.Controls);
                    found = true;
                    break;
                }
            }

            // The captured entry is added to the list the caller passed in, so later forms in the
            // same session see it without reloading the file.
            if (!found)
            {
                FormClass x = new FormClass();
                x.Name = frm.Name;
                List<FormControl> controls = new List<FormControl>();
                if (frm.Menu != null)
                {
                    int nameNdx = 0;
                    GetMenus(ref nameNdx, frm.Menu.MenuItems, controls);
                }
                GetControls(frm, controls);
                x.Controls = controls.ToArray();
                fclass.Add(x);
                controls.Clear();

                // Create new localization file
                string locPath = string.Format("{0}language.xml", FileUtil.ApplicationPath());
                Global.SerializeObject(locPath, fclass, fclass.GetType());
            }
        }

        static void SetMenuItems(ref int nameNdx, Menu.MenuItemCollection mItems, FormControl[] controls)
        {
            foreach (MenuItem mi in mItems)
            {
                FormControl c = Find(string.Format("MenuItem{0}", nameNdx++), controls);
                // If a generated name is missing, the loop stops and the remaining items at this
                // level are left unchanged.
                if (c == null)
                    break;
                mi.Text = c.Text;
                SetMenuItems(ref nameNdx, mi.MenuItems, controls);
            }
        }

        /// <summary>
        /// Every nested control whose name matches gets the stored text, whatever its type. The
        /// method always returns null.
        /// </summary>
        public static Control SetControls(Control parent, FormControl[] controls)
        {
            foreach (Control c in parent.Controls)
            {
                FormControl c2 = Find(c.Name, controls);
                if (c2 != null)
                    c.Text = c2.Text;
                SetControls(c, controls);
            }
            return null;
        }

        /// <summary>
        /// Names are compared ignoring case, and the first match wins; if nothing matches, the
        /// result is null.
        /// </summary>
        public static FormControl Find(string name, FormControl[] controls)
        {
            FormControl c = null;
            foreach (FormControl f in controls)
            {
                if (f.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    c = f;
                    break;
                }
            }
            return c;
        }

        public static void GetMenus(ref int nameNdx, Menu.MenuItemCollection menu, List<FormControl> controls)
        {
            foreach (MenuItem mi in menu)
            {
                FormControl c = new FormControl();
                c.Name = string.Format("MenuItem{0}", nameNdx++);
                c.Text = mi.Text;
                controls.Add(c);
                GetMenus(ref nameNdx, mi.MenuItems, controls);
            }
        }

        public static void GetControls(Control parent, List<FormControl> controls)
        {
            foreach (Control c in parent.Controls)
            {
                // Only labels, buttons and ListViewCust controls with non-empty text are recorded,
                // but the method still recurses into every control to reach the ones nested
                // inside.
                if (c is Label || c is Button || c is ListViewCust)
                {
                    if (c.Text.Length > 0)
                    {
                        FormControl x = new FormControl();
                        x.Name = c.Name;
                        x.Text = c.Text;
                        controls.Add(x);
                    }
                }
                GetControls(c, controls);
            }
        }
    }
}
