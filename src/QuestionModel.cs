/// <summary>
/// QuestionTable 的一行：活动的答题
/// </summary>
public class QuestionModel
{
    public string ActivityId { get; set; }

    public string Type { get; set; }

    public string Id { get; set; }

    public string Question { get; set; }

    /// <summary>
    /// AnswerAmount, like every other column here, is stored as text, and this class never parses
    /// or checks it.
    /// </summary>
    public string AnswerAmount { get; set; }

    public string A { get; set; }

    public string B { get; set; }

    public string C { get; set; }

    public string D { get; set; }

    /// <summary>
    /// Answer is a plain string, and nothing in this class ties it to A, B, C or D.
    /// </summary>
    public string Answer { get; set; }

    public string IsDelete { get; set; }
}
