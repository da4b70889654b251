namespace System.Windows.Forms
{
    /// <summary>
    /// Extensions for <see cref="Control.ControlCollection"/>.
    /// </summary>
    public static class ControlCollectionExtensions
    {
        /// <summary>
        /// Loop all controls and invoke the given action for each one.
        /// </summary>
        /// <param name="ControlCollection">
        /// This <see cref="Control.ControlCollection"/>.
        /// </param>
        /// <param name="Action">
        /// The action to perform for each <see cref="Control.ControlCollection"/>
        /// </param>
        /// <example>
        /// The following code shows how to recursively loop all sub-controls.
        /// <code>
        /// void LoopControls(Control.ControlCollection ControlCollection)
        /// {
        ///     ControlCollection.ForEach((ctrl) => {
        ///         LoopControls(ctrl.Controls);
        ///     });
        /// }
        /// </code>
        /// </example>
        public static void ForEach(this Control.ControlCollection ControlCollection, Action<Control> Action)
        {
            // The count is read again on every pass, so if the action adds or removes children of
            // this collection, later items shift and some can be skipped or visited twice.
            for (int index = 0; index < ControlCollection.Count; index++)
                Action(ControlCollection[index]);
        }

        /// <summary>
        /// Loop the control collection with given range.
        /// </summary>
        /// <param name="ControlCollection">
        /// This <see cref="Control.ControlCollection"/>.
        /// </param>
        /// <param name="Start">
        /// The start position to loop.
        /// </param>
        /// <param name="End">
        /// The end position to loop.
        /// Note: This parameter is not inclusive.
        /// </param>
        /// <param name="Step">
        /// The step for this loop.
        /// </param>
        /// <param name="Action">
        /// The action to perform for each loop.
        /// </param>
        public static void For(this Control.ControlCollection ControlCollection, int Start, int End,
            int Step, Action<Control> Action)
        {
            // The index advances by Step. End is exclusive, and an End past the collection size
            // throws on the indexer; an End at or below Start runs nothing.
            for (int index = Start; index < End; index += Step)
                Action(ControlCollection[index]);
        }

        /// <summary>
        /// Loop the control collection with given range.
        /// </summary>
        /// <param name="ControlCollection">
        /// This <see cref="Control.ControlCollection"/>.
        /// </param>
        /// <param name="Start">
        /// The start position to loop.
        /// </param>
        /// <param name="End">
        /// The condition to loop. This predicate is a function that returns
        /// <see cref="bool"/>.
        /// </param>
        /// <param name="Step">
        /// The step for this loop.
        /// </param>
        /// <param name="Action">
        /// The action to perform for each loop.
        /// </param>
        public static void For(this Control.ControlCollection ControlCollection, int Start, Func<int, bool> End,
            int Step, Action<Control> Action)
        {
            // The predicate decides when to stop, so it must turn false before the index passes
            // the last control, or the indexer throws.
            for (int index = Start; End(index); index += Step)
                Action(ControlCollection[index]);
        }

        /// <summary>
        /// Get a list of controls with certain condition given.
        /// </summary>
        /// <param name="ControlCollection">
        /// This <see cref="Control.ControlCollection"/>.
        /// </param>
        /// <param name="Condition">
        /// The control to verify if this control should be added to the list
        /// to return.
        /// </param>
        public static System.Collections.Generic.List<Control> Where(this Control.ControlCollection ControlCollection,
            Func<Control, bool> Condition, bool SearchAllChildren)
        {
            System.Collections.Generic.List<Control> lstControls
                = new System.Collections.Generic.List<Control>();

            // Children are added before their parent, so the result is depth-first with each
            // parent after its descendants.
            ForEach(ControlCollection, (ctrl) =>
            {
                // With SearchAllChildren, descendants are searched even when the parent itself
                // fails the condition.
                if (SearchAllChildren)
                    lstControls.AddRange(Where(ctrl.Controls, Condition, true));
                if (Condition(ctrl))
                    lstControls.Add(ctrl);
            });

            return lstControls;
        }

        /// <summary>
        /// Get a list of controls with certain control type given.
        /// </summary>
        /// <param name="ControlCollection">
        /// This <see cref="Control.ControlCollection"/>.
        /// </param>
        /// <param name="Type">
        /// The control type to find.
        /// </param>
        /// <param name="SearchAllChildren">
        /// Find in the control collection recursively.
        /// </param>
        public static System.Collections.Generic.List<Control> FindControlsByType(this Control.ControlCollection ControlCollection,
            Type Type, bool SearchAllChildren)
        {
            System.Collections.Generic.List<Control> lstControls
                = new System.Collections.Generic.List<Control>();

            ForEach(ControlCollection, (ctrl) =>
            {
                if (SearchAllChildren)
                    lstControls.AddRange(FindControlsByType(ctrl.Controls, Type, true));
                // The type must match exactly: a subclass of Type does not match, and a null Type
                // matches nothing.
                if (ctrl.GetType() == Type)
                    lstControls.Add(ctrl);
            });

            return lstControls;
        }

        /// <summary>
        /// Convert this control collection to a <see cref="System.Collections.Generic.List{T}"/>
        /// with all sub controls / only current layer of controls.
        /// </summary>
        /// <param name="IncludeChildren">
        /// When true, this control includes all controls in all layers.
        /// </param>
        public static System.Collections.Generic.List<Control> ToList(this Control.ControlCollection ControlCollection,
            bool IncludeChildren)
        {
            System.Collections.Generic.List<Control> lstControls
                = new System.Collections.Generic.List<Control>();

            ForEach(ControlCollection, (ctrl) =>
            {
                // Each child's descendants come before the child itself; an empty collection gives
                // an empty list.
                if (IncludeChildren)
                    lstControls.AddRange(ToList(ctrl.Controls, true));
                lstControls.Add(ctrl);
            });

            return lstControls;
        }

        /// <summary>
        /// Find position of the given location inside the list of
        /// controls.
        /// 
        /// This function is used to identify what control the mouse
        /// is currently pointing at.
        /// </summary>
        /// <param name="position">
        /// The location of current mouse.
        /// </param>
        public static System.Collections.Generic.List<Control> FindControlsByPosition(this Control.ControlCollection ControlCollection, Drawing.Point position)
        {
            System.Collections.Generic.List<Control> lstControls
                = new System.Collections.Generic.List<Control>();

            ForEach(ControlCollection, (ctrl) =>
            {
                // Bounds is in the parent's coordinates, as the mouse position is. Only the top
                // layer is checked.
                if (ctrl.Bounds.Contains(position))
                    lstControls.Add(ctrl);
            });

            return lstControls;
        }

        /// <summary>
        /// Get all positions from the control collection given.
        /// </summary>
        /// <param name="ControlCollection">
        /// <see cref="Control.ControlCollection"/>.
        /// </param>
        public static System.Collections.Generic.List<Drawing.Rectangle> GetControlsRectangle(this Control.ControlCollection ControlCollection)
        {
            System.Collections.Generic.List<Drawing.Rectangle> lstRectangle
                = new System.Collections.Generic.List<Drawing.Rectangle>();

            ForEach(ControlCollection, (ctrl) =>
            {
                // Location is in the parent's coordinates while the size is the client area, so
                // any border width is left out; a 100x50 control with a 2 pixel border at (10, 20)
                // gives (10, 20, 96, 46).
                lstRectangle.Add(new Drawing.Rectangle(ctrl.Location.X, ctrl.Location.Y,
                    ctrl.ClientRectangle.Width, ctrl.ClientRectangle.Height));
            });

            return lstRectangle;
        }
        
        /// <summary>
        /// Remove all matching controls from the given collection.
        /// </summary>
        /// <param name="controlCollection">The control collection to remove form current collection.</param>
        /// <param name="conditionFunc">The function to test each control for a condition.</param>
        /// <seealso href="https://stackoverflow.com/questions/16798908/is-there-an-easy-way-to-use-control-controls-remove-on-all-controls-of-a-specifi"/>
        public static System.Collections.Generic.List<Control> RemoveAll(this Control.ControlCollection controlCollection, Func<Control, bool> conditionFunc)
        {
            // A null condition removes nothing and returns an empty list rather than throwing.
            if (conditionFunc == null) return new System.Collections.Generic.List<Control>();

            // We first loop through to build a separate list. We do this because
            // removing items from the control collection while we are enumerating over
            // it does not work properly. We also cannot replace the foreach with a
            // for loop because the collection can change size if some controls remove
            // themselves as children of the parent when the control is Disposed.
            System.Collections.Generic.List<Control> controlsToRemove = new System.Collections.Generic.List<Control>();

            foreach (Control control in controlCollection)
                if (control is Control c && conditionFunc(c))
                    controlsToRemove.Add(control);

            // Now that we have enumerated the control collection, go ahead and go
            // through the list that we built and remove the controls from the control
            // collection.
            foreach (Control controlToRemove in controlsToRemove)
                controlCollection.Remove(controlToRemove);

            // The removed controls are taken out of the collection but not disposed, so the caller
            // owns them.
            return controlsToRemove;
        }
    }
}
