using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Xunit;

using App.EMailRequestHandlerApp;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EMailRequestHandler.Tests {
// Plays the user: answers the windows that the program shows, in order, by clicking them.
public class User {
    
    private List<KeyValuePair<Predicate<Form>, Action<Form>>> mSteps = new List<KeyValuePair<Predicate<Form>, Action<Form>>>();
    private Exception mError;
    private int mNext;
    private List<String> mMessages = new List<String>();
    
    // The texts of the message boxes answered.
    public List<String> Messages {
        get { return mMessages; }
    }
    
    // A window of type T: act on it.
    public User Use<T>(Action<T> action) where T : Form {
        return Add(f => f is T, f => action((T)f));
    }
    
    // A message box or file dialog: click its button.
    public User Answer(String button) {
        return Answer(null, button);
    }
    
    // The Save dialog: type the file name and click Save.
    public User SaveAs(String fileName) {
        return Answer(fileName, "Save");
    }
    
    private User Answer(String fileName, String button) {
        // Only the framework's own windows match, such as message boxes and file dialogs; the
        // program's forms live in other namespaces.
        return Add(f => f.GetType().Namespace == "System.Windows.Forms", f => {
            // Mono's message box keeps its text in this field.
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            
            if (text != null) {
                mMessages.Add((String)text.GetValue(f));
            }
            if (fileName != null) {
                Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
            }
            Find<Button>(f, b => b.Text == button).PerformClick();
        });
    }
    
    private User Add(Predicate<Form> match, Action<Form> action) {
        mSteps.Add(new KeyValuePair<Predicate<Form>, Action<Form>>(match, action));
        return this;
    }
    
    /// <summary>
    /// Depth-first; null when nothing matches.
    /// </summary>
    public static T Find<T>(Control parent, Predicate<T> match) where T : Control {
        foreach (Control it in parent.Controls) {
            T found = it as T;
            
            if (found == null || !match(found)) {
                found = Find(it, match);
            }
            if (found != null) {
                return found;
            }
        }
        return null;
    }
    
    // Starts the program as Main does, with the files as its command line, on a UI thread of its own,
    // and takes the steps as its windows show.
    public void Run(params String[] files) {
        Thread thread = new Thread(() => {
            DateTime end = DateTime.Now.AddSeconds(60);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            
            timer.Interval = 100;
            timer.Tick += delegate {
                try {
                    Step();
                    
                    if (DateTime.Now > end) {
                        throw new TimeoutException("Step " + mNext + " was not taken.");
                    }
                } catch (Exception ex) {
                    // Only the first error is kept; later ones may just follow from it.
                    mError = mError ?? ex;
                }
                // Once an error is recorded, every window is closed on each tick, so none stays
                // open waiting for steps that will not come.
                if (mError != null) {
                    // Copied first, since closing a form removes it from OpenForms while the loop
                    // walks it.
                    foreach (Form it in new ArrayList(System.Windows.Forms.Application.OpenForms)) {
                        it.Close();
                    }
                }
            };
            timer.Start();
            
            try {
                new EMailRequestHandlerApplication().StartUpShared();
                B3.AppKit.Application.Shared.RunEditor(new EMailRequestHandlerEditor(), files);
            } catch (Exception ex) {
                mError = mError ?? ex;
            }
            timer.Dispose();
        });
        // File dialogs need a single-threaded apartment.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        
        if (mError != null) {
            throw mError;
        }
        // A window that never showed leaves steps untaken.
        Assert.Equal(mSteps.Count, mNext);
    }
    
    private void Step() {
        Form top = null;
        
        // OpenForms keeps the order of opening, so the last visible one is taken as the window on
        // top.
        foreach (Form it in System.Windows.Forms.Application.OpenForms) {
            if (it.Visible) {
                top = it;
            }
        }
        // Steps go strictly in order: a window that does not match the next step is left alone
        // until one that does shows.
        if (top == null || mNext == mSteps.Count || !mSteps[mNext].Key(top)) {
            return;
        }
        // Advanced before the posted action runs, so a tick that comes first does not take the
        // same step again.
        Action<Form> action = mSteps[mNext++].Value;
        
        // Posted, not run in the tick: what it clicks may open a window that a later tick answers.
        top.BeginInvoke((MethodInvoker)delegate {
            try {
                action(top);
            } catch (Exception ex) {
                mError = mError ?? ex;
            }
        });
    }
}
}
