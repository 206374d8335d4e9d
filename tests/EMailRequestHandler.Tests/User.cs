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
    
    private List<Func<Form, bool>> mSteps = new List<Func<Form, bool>>();
    private int mNext;
    private List<String> mMessages = new List<String>();
    
    // The texts of the message boxes answered.
    public List<String> Messages {
        get { return mMessages; }
    }
    
    // A window of the program's own: act on it.
    public User Use<T>(Action<T> action) where T : Form {
        mSteps.Add(f => {
            if (!(f is T)) {
                return false;
            }
            action((T)f);
            return true;
        });
        return this;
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
        mSteps.Add(f => {
            if (f.GetType().Namespace != "System.Windows.Forms") {
                return false;
            }
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            
            if (text != null) {
                mMessages.Add((String)text.GetValue(f));
            }
            if (fileName != null) {
                Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
            }
            Find<Button>(f, b => b.Text == button).PerformClick();
            return true;
        });
        return this;
    }
    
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
        Exception error = null;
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
                    error = error ?? ex;
                    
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
                error = error ?? ex;
            }
            timer.Dispose();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        
        if (error != null) {
            throw error;
        }
        Assert.Equal(mSteps.Count, mNext);
    }
    
    private void Step() {
        Form top = null;
        
        foreach (Form it in System.Windows.Forms.Application.OpenForms) {
            if (it.Visible) {
                top = it;
            }
        }
        if (top == null || mNext == mSteps.Count) {
            return;
        }
        // Taken before it acts: what it clicks may open the next window, answered by a nested tick.
        ++mNext;
        
        if (!mSteps[mNext - 1](top)) {
            --mNext;
        }
    }
}
}
