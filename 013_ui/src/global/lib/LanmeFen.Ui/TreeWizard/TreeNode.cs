using System;
using System.Collections;

using LanmeFen.UI.I18N;

namespace LanmeFen.UI.TreeWizard
{
  /// <summary>
  /// The TreeNode is the generic TreeWizard component that references
  /// either WizardPages or TreeNodes. It manages the list of steps that
  /// would be required to complete the Nested Wizard. It also manages
  /// the WizardPages and TreeNodes in a Tree like fashion.
  /// </summary>
  public abstract class TreeNode : IGlobalization
  {
    #region Private member variables

    /// <summary>
    /// Dotted path of this node. A step added here is stored as _stepId + "." + local id. For
    /// example, node "root" adding "billing" stores "root.billing"; the child node created from
    /// that step takes "root.billing" as its own id, so its steps become "root.billing.x".
    /// </summary>
    private string _stepId;
    
    /// Parent maintains the reference to the parent tree node
    private TreeNode _parent;

    private TreeWizard _wizard;

    /// Which step number in the current tree node are we referencing.
    private int _currentStepNumber;

    /// All the steps that are required to complete the nested wizard.
    private ArrayList _steps;

    /// <summary>
    /// For a child, these are the parent's own table objects, so one PageProperties and one
    /// PageListData instance is shared by the whole tree.
    /// </summary>
    private IDictionary _pageListData;
    private Hashtable _pageProperties;

    #endregion
    #region Abstract methods

    // Method that initializes the list of steps that are required to
    // complete this portion of the wizard. Called when the object 
    // is initialized.
    protected abstract void InitializeBaseSteps();
    public string _(string str)
      {
        return GlobalStrings.GetString(str);
      }

    #endregion
	/// <summary>
	/// Flattens a saved tree into a map of full step id to page data. Child node steps are walked
	/// recursively, and a later entry with the same id overwrites an earlier one. Without the
	/// "Saved" marker the result is empty.
	/// </summary>
	public static Hashtable GetPageData(IDictionary data)
		{
      Hashtable dict = new Hashtable();

      if (data.Contains("Saved"))
      {
      
        // "Steps" must hold the ArrayList of Step written by SaveStep.
        ArrayList steps  = (ArrayList)data["Steps"];
        for (int i = 0; i < steps.Count; i++)
        {
          Step s = (Step) steps[i];
          
          if (s.isPage)
          {
            dict[s.id] = s.data;
          }
          else
          {
            Hashtable h = GetPageData(s.data);
            
            foreach (String key in h.Keys)
            {
              dict[key] = h[key];
            }
          }
        }
      }
		  return dict;
		}

    #region Public properties

    /// <summary>
    /// Returns the parent tree node (if references a child node). Returns
    /// null if this is the root.
    /// </summary>
    public TreeNode ParentNode
    {
      get
      {
        return _parent;
      }
    }

    public TreeWizard Wizard
    {
      get { return _wizard; }
	    set { _wizard = value; }
    }

    public string StepId
    {
      get { return _stepId; }
    }

    /// <summary>
    /// Return the index of the current step that is being referenced. The
    /// step may be a child tree node or it may be a wizard page.
    /// </summary>
    public int CurrentStepNumber
    {
      get
      {
        return _currentStepNumber;
      }
    }

    /// <summary>
    /// Gets the list of steps that remain to be completed
    /// in this part of the wizard flow.
    /// </summary>
    public ArrayList Steps
    {
      get
      {
        return _steps;
      }
    }

    /// <summary>
    /// Gets the page properties that are inherited by the children
    /// nodes.
    /// </summary>
    public Hashtable PageProperties
    {
      get
      {
        return _pageProperties;
      }
    }

    public IDictionary PageListData
    {
      get
      {
        return _pageListData;
      }
      set
      {
        _pageListData = value;
      }
    }

    # endregion

    /// <summary>
    /// These are passed to _() as lookup keys.
    /// </summary>
    private String NO_NEXT_PAGE= "Next Page Does Not Exist";
    private String NO_PREVIOUS_PAGE = "Previous Page Does Not Exist";

    #region Constructor

		/// <summary>
    /// The constructor creates the steps and describes what is to be
    /// completed in this portion of the Wizrd. It also creates a new
    /// set for page properties that are accessible to the child nodes.
		/// </summary>
    /// <param name="id">Id of this node.</param>
    /// <param name="parent">Parent tree node of this instance.</param>
    /// <param name="initData">Init data to be used to initialize this node</param>
    public TreeNode(String id, TreeNode parent, Hashtable initData)
    {
      // Runs before parent, shared tables, Wizard and steps are set, so an override sees all of
      // them unset.
      Initialize(initData);

      _parent = parent;
      
      if (parent == null)
      {
        // Only the root creates fresh tables. Its Wizard stays null until assigned through the
        // property.
        _pageProperties = new Hashtable();
        _pageListData = new Hashtable();
      }
      else
      {
        _pageProperties = parent.PageProperties;
        _pageListData = parent.PageListData;
        _wizard = parent.Wizard;
      }
 
      _stepId = id;

      _steps = new ArrayList();
      // This is called from the base constructor, so InitializeBaseSteps runs before the subclass
      // constructor body and cannot rely on fields that body assigns.
      OnInitializeSteps();

      // Numbering starts at 1 even with no steps; GetCurrentStep then throws.
      _currentStepNumber = 1;
    }

    public virtual void Initialize(Hashtable data)
    {
    }

    # endregion

    #region Public methods
    /// <summary>
    /// This method actually invokes the InitializeSteps method in a subclass
    /// </summary>
    public void OnInitializeSteps()
    {
      InitializeBaseSteps();
    }
    private string _processStepId(string id)
    {
      return _stepId + "." + id;
    }
    /// <summary>
    /// Method to add a step to the step list. This method should be called from the
    /// InitializeBaseSteps when subclasses are initialized.
    /// 
    /// This method creates and adds a step to the step list.
    /// 
    /// </summary>
    /// <param name="id">Unique id for this "step" Only this step has knowledge of its id.</param>
    /// <param name="t">Class that describes itself as the step. This class can either be a WizardPage or a TreeNode</param>
    /// <param name="enabled">
    ///          whether it's enabled or not. If the step is currently in the
    ///          step list, its state will be overwritten. Keeps state in
    ///          the step list through transition.
    /// </param>
    /// <param name="initData">Data used by the WizardPage to initialize this step.</param>
    protected Step AddStep(string id, Type t, 
                              Hashtable initData,
                              bool enabled)
    {
      // Re-adding an existing id keeps its type, data and instance, overwrites enabled, and
      // replaces initData only when a new one is given. It also moves the step to the end: steps
      // a, b, c become b, c, a after AddStep("a", ...).
      Step oldStep = GetStepById(id) ;
      if (oldStep != null)
      {
        if (initData != null)
        {
          oldStep.initData = initData;
        }
        oldStep.enabled = enabled;
        // keeping the order of the steps the same as we add them
        _steps.Remove(oldStep);
        _steps.Add(oldStep);
        return oldStep;
      }
      
      Step step = new Step();
      // Stored prefixed. GetStepById applies the same prefix, so callers always pass the local id.
      step.id = _processStepId(id);
      step.type = t;
      
      // IsSubclassOf is strict, so WizardPage or TreeNode itself is rejected along with any
      // unrelated type.
      if (step.type.IsSubclassOf(typeof(WizardPage)))
      {
        step.isPage = true;
      }
      else if (step.type.IsSubclassOf(typeof(TreeNode)))
      {
        step.isPage = false;
      }
      else
      {
        throw new ArgumentException(_("MSGID_1019")
            + t.ToString());
      }

      step.data = null; 
      step.isLoaded = false;
      step.instance = null;
      step.initData = initData;

      
      step.enabled = enabled;

      _steps.Add(step);   

      return step;
    }


    protected Step AddStep(string id, Type t, Hashtable initData)
    {
      return AddStep(id, t, initData, true);
    }

    protected Step AddStep(string id, Type t)
    {
      return AddStep(id, t, null, true);
    }

    

    protected void DeleteStep(string id)
    {
      Step step = GetStepById(id); 

      if (step != null)
      {
        // _currentStepNumber is not adjusted, so deleting a step before the current one makes the
        // same number point at the following step.
        _steps.Remove(step);
        // no need to renumber, look up each time we need the index since it may
        // be modified under the cover
      }
    }
  

    /// <summary>
    /// Returns the step at the input number. This function is useful to examine
    /// the senario the wizard is currently displaying, which sollections of
    /// tree nodes and WizardPages are generating the current pages.
    /// </summary>
    /// <param name="number">Number in the step list to return</param>
    /// <returns>Step object at the sent number. Throws an exception if the
    /// step number is less than 1 or more than the size of the step list.</returns>
    internal Step GetStep(int number)
    {
      // Start step numbers from 1. This is to make the code less
      // confusing when using step numbers.
      if (number < 1 || number > _steps.Count)
      {
        throw new ArgumentOutOfRangeException(_("MSGID_718"));
      }

      // Numbers are 1-based: number 1 is index 0.
      return (Step) _steps[number - 1];
    }

    internal Step GetStepById(string id)
    {
        id = _processStepId(id);
        foreach(Step step in _steps)
        {
            if (step.id == id)
                return step;
        }
        return null;
    }
      
    internal void EnsureStepEnabled(Step s)
    {
      if (!s.IsEnabled())
      {
        // The message carries this node's current step number, not the number of the step being
        // checked.
        throw new Exception(_("MSGID_533") +
                                _currentStepNumber);
      }            
    }

    /// <summary>
    /// Gets the step numbered by the current step number.
    /// </summary>
    protected Step GetCurrentStep()
    {
      Step s = GetStep(_currentStepNumber);
      EnsureStepEnabled(s);    

      return s;
    }

    internal void InitializeStepInstance(Step s)
    {
      // Instances are created once; a second call for the same step throws.
      if (s.instance != null)
      {
        throw new Exception(_("MSGID_204"));
      }

      EnsureStepEnabled(s);    

      // The step type needs a public constructor taking (string, TreeNode, Hashtable). The child
      // receives the prefixed id and this node as parent.
      object[] construct = {s.id, this, s.initData};
      
      if (s.isPage)
      {
        WizardPage page = (WizardPage) Activator.CreateInstance(s.type, construct);
		    page.SetPageProperties(_pageProperties);      
        s.instance = page;
      }
      else
      {
        TreeNode treeNode = (TreeNode) Activator.CreateInstance(s.type, construct);
        s.instance = treeNode;
      }

      // Null data means first use: a page copies any user input kept under its full id in
      // PageListData, otherwise it takes defaults. Non-null data on a node step is saved state,
      // from which the child rebuilds its step list.
      if (s.data == null)
      {
        s.data = new Hashtable();
        
        // if this is a page and we have user input for it use that data,
        // otherwise set the default data for pages
        if (s.isPage)
        {
          if (_pageListData.Contains(s.id))
          {
            IDictionary d = (IDictionary)_pageListData[s.id];
            // Entries are copied, so later edits to s.data do not change PageListData.
            foreach (string k in d.Keys)
            {
                s.data[k] = d[k];
            }
          }
          else
          {
            WizardPage page = (WizardPage) s.instance;
            page.SetDefaultPageData(s.data);
          }
        }
        else
        {
          s.isLoaded = true;
        }
      }
      else
      {
        // need to initilize steps for each node
        if (!s.isPage)
        {
          TreeNode treeNode = (TreeNode) s.instance;
          treeNode.LoadSteps(s.data);
          s.isLoaded = true;
        }
      }
    }

    internal Object GetStepInstance(Step s)
    {
      EnsureStepEnabled(s);

      // Instances are created lazily on first access.
      if (s.instance == null)
      {
        InitializeStepInstance(s);
        
      }
      return s.instance;
    }

    /// <summary>
    /// Returns the current WizardPage that is to be completed in the wizard. If the current
    /// step references a TreeNode (read child node), this methods looks recursively
    /// until it returns the WizardPage that needs to be complete. If the current step
    /// references a WizardPage it returns the WizardPage required to complete the
    /// step.    
    /// </summary>
    /// <param name="loadData">Whether existing data should be set on the current page..</param>
    /// <returns>Returns the WizardPage required to be completed.</returns>
    public WizardPage GetCurrentPage(bool loadData)
    {
      Step step = GetCurrentStep();
      WizardPage page;

      // if this step is a page that references a page, else the
      // step references a treeNode that would eventually references
      // the next page
      if (step.isPage)
      {

        page = (WizardPage) GetStepInstance(step);
        if (loadData)
        {
          page.OnLoadPageData(step.data);
        }
      }
      else
      {
        TreeNode nextNode = (TreeNode) GetStepInstance(step);

        // Descends through nested nodes until a page step is reached.
        page = nextNode.GetCurrentPage(loadData);
      }
      return page;
    }

    /// <summary>
    /// Increments the step to the next step number. If incrementing the step
    /// number would go over the end of the list, an exception is thrown,
    /// we do not wrap around.
    /// </summary>
    public void MoveNext()
    {
      Step step = GetCurrentStep();

      // if the step is a tree node, let the tree node
      // figure out whether it should be moved next or we need
      // to move the step number to the next setp.
      if (!step.isPage)
      {
        TreeNode nextNode = (TreeNode) GetStepInstance(step);
        // A child node consumes the move while it has further steps; only at its end does this
        // node advance. There is no wrap-around at the end.
        if (nextNode.HasNext())
        {
          nextNode.MoveNext();
          return;
        }
      }

      if (_currentStepNumber == _steps.Count)
      {
        throw new Exception(_( NO_NEXT_PAGE));
      }
      
      _currentStepNumber++;
    }

    /// <summary>
    /// Decrements the step to the previous step number. If decrementing the step number 
    /// would cause the number to go below 1, an exception is thrown.
    /// </summary>
    public void MovePrevious()
    {

      Step step = GetCurrentStep();

      // if the step is a tree node, let the tree node
      // figure out whether it should be moved previous or we need
      // to move the step number to the previous step.
      if (!step.isPage)
      {
        TreeNode nextNode = (TreeNode) GetStepInstance(step);
        // Mirror of MoveNext: the child steps back first.
        if (nextNode.HasPrevious())
        {
          nextNode.MovePrevious();
          return;
        }
      }

      if (_currentStepNumber == 1)
      {
        throw new Exception(_(NO_PREVIOUS_PAGE));
      }

      _currentStepNumber--;
    }

    /// <summary>
    /// Returns whether there is a previous WizardPage or TreeNode in
    /// this portion of the tree or is this the beginning of the tree.
    /// 
    /// </summary>
    public bool HasPrevious()
    {
      if (_currentStepNumber > 1)
      {
        return true;
      }

      // Reached only at the first step, where the answer depends on whether a child node can still
      // step back.
      Step step = GetCurrentStep();

      // if the step is a tree node, let the tree node
      // figure out whether it has previous
      if (step.isPage)
      {
        return false;
      }
      else
      {
        TreeNode nextNode = (TreeNode) GetStepInstance(step);
        return nextNode.HasPrevious();
      }
    }

    /// <summary>
    /// Returns whether there is another WizardPage or TreeNode that
    /// could be completed in this portion of the tree or is this the
    /// end of the tree.
    /// 
    /// </summary>
    public bool HasNext()
    {
      if (_currentStepNumber < _steps.Count)
      {
        return true;
      }

      // Reached only at the last step, where the answer depends on whether a child node can still
      // move on.
      Step step = GetCurrentStep();

      // if the step is a tree node, let the tree node
      // figure out whether it has next
      if (step.isPage)
      {
        return false;
      }
      else
      {
        TreeNode nextNode = (TreeNode) GetStepInstance(step);
        return nextNode.HasNext();
      }
    }

    public void LoadSteps(IDictionary data)
    {
      if (data.Contains("Saved"))
      {
        // Takes the saved ArrayList object itself, not a copy. Without "Saved", the node keeps the
        // steps built by InitializeBaseSteps.
        _steps = (ArrayList) data["Steps"];
        _currentStepNumber = (int) data["CurrentStepNumber"];
      }
    }

    public void SaveCurrentStep()
    {
      Step step = GetCurrentStep();

      if (step.isPage)
      {
        WizardPage page = (WizardPage) GetStepInstance(step);
        page.OnSavePageData(step.data);
        // Called on the node that owns the page, after its data is saved, so an override can add,
        // enable or disable steps based on the new input.
        UpdateSteps();
      }
      else
      {
        TreeNode treeNode = (TreeNode) GetStepInstance(step);
        treeNode.SaveCurrentStep();
      }
    }
    /// <summary>
    /// Called after a page's data is saved; subclasses may override.
    /// </summary>
    public virtual void UpdateSteps()
    {
    }

    public void SaveStep(IDictionary data, TreeNode t)
    {
      // The "Saved" marker is what LoadSteps and GetPageData test for. Steps is stored by
      // reference, so the saved dictionary shares the live list.
      data["Saved"] = 1;
      data["Steps"] = t.Steps;
      data["CurrentStepNumber"] = t.CurrentStepNumber;
    }

    public void FoldStep(Step s)
    {
      // step is a page no need to fold, or it has not been loaded bypassed
      if (s.isPage || !s.isLoaded)
      {
        return;
      }

      // Children are folded before this node's own state is written into s.data, so a saved node
      // holds its steps with their nested data already folded.
      TreeNode instance = (TreeNode) GetStepInstance(s);
      for (int i = 0; i < instance.Steps.Count; i++)
      {
        Step treenodeChild = (Step)instance.Steps[i];
        FoldStep(treenodeChild) ;
      }

      // currentNode's fold
      SaveStep(s.data, instance);
    }

    /// <summary>
    /// Produces a dictionary that GetPageData and LoadSteps can read back.
    /// </summary>
    public void SaveTree(IDictionary data) 
    {
      for (int i = 0; i < _steps.Count ; i++)
      {
        Step s =(Step) _steps[i];
        FoldStep(s);
      }

      SaveStep(data, this);
    }
    #endregion
 }
}
