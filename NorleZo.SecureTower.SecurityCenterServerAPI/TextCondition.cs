using System;
using System.Collections.Generic;
using System.Windows;
using NorleZo.SecureTower.SearchServerAPI;
using System.Windows.Controls;
using System.Windows.Data;

namespace NorleZo.SecureTower.SecurityCenterServerAPI
{
  /// <summary>
  /// Класс, описывающий тип проверяемого на кавычки условия для правил поиска (синхронизировать с SearchRuleGenerator)
  /// </summary>
  [Serializable]
  public class TextCondition : ConditionOperation
  {
    /// <summary>
    /// Искомая последовательность слов
    /// </summary>
    private string _text;

    #region Constructors

    /// <summary>
    /// Создать экземпляр класса "Искать в найденном"
    /// </summary>
    public TextCondition()
    {
    }

    /// <summary>
    /// Создать экземпляр класса "Искать в найденном" с указанным тестом последовательности слов
    /// </summary>
    /// <param name="text">Последовательность слов для пооиска</param>
    public TextCondition(string text)
    {
      // The text is set through the virtual property, so an override of Text also sees the initial
      // value.
      Text = text;
    }

    /// <summary>
    /// Создать экземпляр класса "Искать в найденном" с указанным тестом последовательности слов и указанным типом поиска
    /// </summary>
    /// <param name="text">Последовательность слов для пооиска</param>
    /// <param name="selectedConditionType">Тип поиска</param>
    public TextCondition(string text, ConditionType selectedConditionType)
    {
      Text = text;
      SelectedConditionType = selectedConditionType;
    }

    #endregion

    #region ConditionOperation Members

    /// <summary>
    /// Типы условия, реализованные экземпляром класса "Искать в найденном"
    /// </summary>
    public override List<ConditionType> ConditionTypes
    {
      get
      {
                // A new list is built on each read, so a caller may change it without affecting
                // this condition.
                List<ConditionType> conditionTypesList = new List<ConditionType>
                                                             {
                                                               ConditionType.AnyOfTheseWords,
                                                               ConditionType.AllTheseWords,
                                                               ConditionType.ThisExactWordingOrPhrase,
                                                               ConditionType.NoneOfTheseWords
                                                             };
                return conditionTypesList;
      }
    }

    /// <summary>
    /// Строковое представление условия поиска Искать в найденном
    /// </summary>
    public override string ConditionParameterString
    {
      get
      {
        // The same name is the binding path used by the control from GetControl.
        return "Text";
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Искомый текст
    /// </summary>
    public virtual string Text
    {
      get
      {
        return _text;
      }
      set
      {
        _text = value;
      }
    }

    #endregion

    #region ICondition Members

    /// <summary>
    /// Получить критерий поиска для оператора полнотекстового поиска
    /// </summary>
    /// <param name="request">Строка, содержащая запрос</param>
    /// <param name="requestRestriction">Критерий запроса</param>
    public override void  GetSearchRequest(out string request, out IRequestRestriction requestRestriction)
    {
      // These are the results when Text is null or empty, or when the selected type is none of the
      // four handled below.
      request = string.Empty;
      requestRestriction = null;
      if(!string.IsNullOrEmpty(Text))
      {
        // All these words
        if(SelectedConditionType == ConditionType.AllTheseWords)
        {
          // Words are split on spaces only, so tabs and line breaks stay inside words. Repeated
          // spaces give no empty words: "alpha  beta" becomes alpha AND beta.
          string[] words = Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          List<IRequestRestrictionOperationDocumentTextSearch> wordRestrictions = new List<IRequestRestrictionOperationDocumentTextSearch>(words.Length);
          foreach (var word in words)
          {
            IRequestRestrictionOperationDocumentTextSearch wordRestriction = RequestRestrictionsProcessor.Create_DocumentTextSearch_RequestRestriction();
            wordRestriction.Text = word;
            wordRestrictions.Add(wordRestriction);
          }
          requestRestriction = RequestRestrictionsProcessor.CombineRestrictions(wordRestrictions.ToArray(), RequestRestrictionType.And);
        }

        // This exact wording or phrase
        if (SelectedConditionType == ConditionType.ThisExactWordingOrPhrase)
        {
          // The whole text, spaces included, becomes one restriction, so the phrase is matched as
          // written.
          requestRestriction = RequestRestrictionsProcessor.Create_DocumentTextSearch_RequestRestriction();
          ((IRequestRestrictionOperationDocumentTextSearch) requestRestriction).Text = Text;
        }

        // Any of these words
        if (SelectedConditionType == ConditionType.AnyOfTheseWords)
        {
          // The splitting is the same as for all words, but the words are combined with Or: "alpha
          // beta" becomes alpha OR beta.
          string[] words = Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          List<IRequestRestrictionOperationDocumentTextSearch> wordRestrictions = new List<IRequestRestrictionOperationDocumentTextSearch>(words.Length);
          foreach (var word in words)
          {
            IRequestRestrictionOperationDocumentTextSearch wordRestriction = RequestRestrictionsProcessor.Create_DocumentTextSearch_RequestRestriction();
            wordRestriction.Text = word;
            wordRestrictions.Add(wordRestriction);
          }
          requestRestriction = RequestRestrictionsProcessor.CombineRestrictions(wordRestrictions.ToArray(), RequestRestrictionType.Or);
        }

        // None of these words
        if (SelectedConditionType == ConditionType.NoneOfTheseWords)
        {
          string[] words = Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
          List<IRequestRestrictionOperationDocumentTextSearch> wordRestrictions = new List<IRequestRestrictionOperationDocumentTextSearch>(words.Length);
          // Text of spaces only yields no words. Then no NOT is built and the restriction stays
          // null.
          if (words.Length > 0)
          {
            foreach (var word in words)
            {
              IRequestRestrictionOperationDocumentTextSearch wordRestriction = RequestRestrictionsProcessor.Create_DocumentTextSearch_RequestRestriction();
              wordRestriction.Text = word;
              wordRestrictions.Add(wordRestriction);
            }
            // The words are joined with Or and then negated, giving NOT (alpha OR beta). A
            // document with any of the words is excluded.
            requestRestriction = RequestRestrictionsProcessor.CombineRestrictions(wordRestrictions.ToArray(), RequestRestrictionType.Or);
            IRequestRestrictionUnary notRestriction = RequestRestrictionsProcessor.Create_NOT_RequestRestriction();
            notRestriction.Operand1 = requestRestriction;
            requestRestriction = notRestriction;
          }
        }
      }
    }

    /// <summary>
    /// Получить список ошибок для изменения критерия поиска 
    /// </summary>
    /// <returns>
    /// Список, содержащий элементы GUI, содержащий элемент GUI с ошибкой 
    /// и строку, описывающую характер ошибки
    /// </returns>
    public override List<KeyValuePair<FrameworkElement, string>> GetErrorsList()
    {
      // The list is always empty, so no input is reported as invalid. Empty text simply gives no
      // restriction.
      List<KeyValuePair<FrameworkElement, string>> errors = new List<KeyValuePair<FrameworkElement, string>>();
      return errors;
    }

    /// <summary>
    /// Получить GUI для конфигурации типа условия команды
    /// </summary>
    /// <param name="conditionType">Тип условия</param>
    /// <returns>Элемент GUI</returns>
    public override FrameworkElement GetControl(ConditionType conditionType)
    {
      // Width NaN means automatic sizing, and MinWidth 100 keeps an empty box usable. The same box
      // is returned for every conditionType.
      TextBox textBox = new TextBox {MinWidth = 100, Width = Double.NaN};
      // The binding has no Source, so it resolves against the box's DataContext. PropertyChanged
      // writes every keystroke to Text instead of waiting for focus loss.
      Binding binding = new Binding("Text") {Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged};
      textBox.SetBinding(TextBox.TextProperty, binding);
      return textBox;
    }
    #endregion
  }
}
