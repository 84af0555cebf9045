using System;
using System.Linq.Expressions;
using System.Reflection;
using Intromat.Interfaces;

namespace Intromat.ViewModels
{
    /// <summary>
    /// Changes one property of one object between two values. The value is set through the
    /// property's setter, so overrides such as DocumentViewModel.Name run.
    /// </summary>
    public class UndoItem<TObject, TValue> : IUndoItem
    {
        private readonly TObject _target;
        private readonly PropertyInfo _property;
        private readonly TValue _oldValue;
        private readonly TValue _newValue;

        public UndoItem(IFile file, TObject target, Expression<Func<TObject, TValue>> property, TValue oldValue, TValue newValue)
        {
            File = file;
            _target = target;
            _property = (PropertyInfo)((MemberExpression)property.Body).Member;
            _oldValue = oldValue;
            _newValue = newValue;
        }

        public IFile File { get; }

        public void Redo()
        {
            _property.SetValue(_target, _newValue);
        }

        public void Undo()
        {
            _property.SetValue(_target, _oldValue);
        }
    }
}
