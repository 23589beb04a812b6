/*
 * Keeps a per-form XML list of the form's tagged text and combo inputs, each with a display name
 * and a required flag, and finds a required input left blank or zero. Load reads the file named
 * after the form, or on first use builds the list from the form's controls and writes it. It then
 * puts stored display names onto the form's labels and binds each entry to its live control by
 * name. Check reads only those bound controls, so it needs a prior Load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO;
using System.Xml.Serialization;
using NorleRio;

namespace SolneLor
{
    /// <summary>
    /// One entry per tagged input. Only entries with Required set are checked, and a newly built
    /// entry gets false.
    /// </summary>
    [Serializable]
    public class RequiredField
    {
        public string DisplayName;
        public string ControlName;
        public bool Required;

        /// <summary>
        /// Not serialized, so it is null after deserializing until Load binds it through
        /// FindControl.
        /// </summary>
        [XmlIgnore]
        public Control ThisControl;

        /// <summary>
        /// Walks the tree depth first, descending into panels, and adds an entry for each TextBox
        /// or ComboBox whose Tag is set. The Tag is cast to Label and its text becomes the display
        /// name, so a Tag of another type throws InvalidCastException. Entries follow
        /// control-collection order.
        /// </summary>
        private static void FetchRequiredFields(List<RequiredField> fieldList, Control.ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                if (ctl is Panel)
                {
                    FetchRequiredFields(fieldList, ((Panel)ctl).Controls);
                }
                else
                {
                    if ((ctl is TextBox) || (ctl is ComboBox))
                    {
                        if (ctl.Tag != null)
                        {
                            RequiredField f = new RequiredField();

                            f.ControlName = ctl.Name;
                            f.DisplayName = ((Label)ctl.Tag).Text;
                            f.Required = false;

                            fieldList.Add(f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the new list to the form's file before returning it, so the next Load takes the
        /// file path.
        /// </summary>
        private static RequiredField[] LoadFromForm(string formName, Form form)
        {
            List<RequiredField> fieldList = new List<RequiredField>();

            FetchRequiredFields(fieldList, form.Controls);

            RequiredField[] fields = fieldList.ToArray();

            Save(formName, fields);

            fieldList.Clear();

            return fields;
        }

        /// <summary>
        /// Stores the first non-panel control whose Name equals ControlName. The break ends only
        /// the current collection's loop, so after a match inside a panel the outer levels keep
        /// scanning, and a later control with the same name replaces it. With no match, ThisControl
        /// keeps its old value.
        /// </summary>
        private static void FindControl(RequiredField f, Control.ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                if (ctl is Panel)
                {
                    FindControl(f, ((Panel)ctl).Controls);
                }
                else
                {
                    if (ctl.Name == f.ControlName)
                    {
                        f.ThisControl = ctl;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A label's Tag holds the input's control name as a string, the reverse of inputs, whose
        /// Tag is the Label. Each tagged label with a matching entry takes that entry's
        /// DisplayName, so names kept in the file show on the form. A non-string Tag on a label
        /// throws on the cast.
        /// </summary>
        private static void SetLabels(List<RequiredField> fieldList, Control.ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                if (ctl is Panel)
                {
                    SetLabels(fieldList, ((Panel)ctl).Controls);
                }
                else
                {
                    if (ctl is Label)
                    {
                        if (ctl.Tag != null)
                        {
                            string labelName = (string)ctl.Tag;

                            RequiredField field = fieldList.Find(
                                delegate(RequiredField rf) { return rf.ControlName == labelName; }
                            );

                            if (field != null)
                            {
                                ctl.Text = field.DisplayName;
                            }
                        }
                    }
                }
            }
        }

        public static RequiredField[] Load(string formName, Form form)
        {
            string filepath = FileUtil.ApplicationPath() + formName + ".xml";
            RequiredField[] fields;

            if (!File.Exists(filepath))
            {
                // On first use the labels already show the form's own text, so SetLabels is not
                // needed.
                fields = LoadFromForm(formName, form);
            }
            else
            {
                RequiredField[] loaded = new RequiredField[0];

                loaded = (RequiredField[])Global.DeserializeObject(FileUtil.ApplicationPath() + formName + ".xml",loaded.GetType());

                List<RequiredField> fieldList = new List<RequiredField>();

                foreach (RequiredField item in loaded)
                {
                    fieldList.Add(item);
                }

                int nFields = 0;
                bool saveFlag = false;

                // The form's fields are gathered as the file's first writing gathered them, panels
                // included, and new fields are found by count, not by name. If the file holds 3
                // fields and the form has 5 tagged inputs, the 4th and 5th are appended and the
                // file is rewritten.
                List<RequiredField> formFields = new List<RequiredField>();
                FetchRequiredFields(formFields, form.Controls);
                foreach (RequiredField f in formFields)
                {
                    // Example: stored 3, form 5 gives nFields 4 and 5, both above 3, so two
                    // entries are appended. If the form has fewer inputs than the file, nothing is
                    // removed.
                    if (++nFields > loaded.Length)
                    {
                        fieldList.Add(f);

                        saveFlag = true;
                    }
                }

                SetLabels(fieldList, form.Controls);

                fields = fieldList.ToArray();

                if (saveFlag)
                    Save(formName, fields);

                fieldList.Clear();
            }

            // Runs on both paths, because ThisControl is never stored in the file.
            foreach (RequiredField f1 in fields)
            {
                FindControl(f1, form.Controls);
            }

            return fields;
        }

        public static void Save(string FormName, RequiredField[] fields)
        {
            Global.SerializeObject(FileUtil.ApplicationPath() + FormName + ".xml", fields, fields.GetType());
        }

        /// <summary>
        /// Returns the first entry in list order that is Required, bound and empty. Text that
        /// Global.IsNumeric accepts counts as empty when Global.atod gives 0; other text counts as
        /// empty when it is blank after trimming. Unbound entries are skipped, and null means all
        /// passed.
        /// </summary>
        public static RequiredField Check(RequiredField[] fields)
        {
            RequiredField initField = null;

            foreach (RequiredField f in fields)
            {
                if (f.Required)
                {
                    if (f.ThisControl != null)
                    {
                        if (Global.IsNumeric(f.ThisControl.Text))
                        {
                            if (Global.atod(f.ThisControl.Text) == 0)
                            {
                                initField = f;
                                break;
                            }
                        }
                        else
                        {
                            if (f.ThisControl.Text.Trim().Length == 0)
                            {
                                initField = f;
                                break;
                            }
                        }
                    }
                }
            }

            return initField;
        }
    }
}
