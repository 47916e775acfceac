/*
 * Loads the question bank once from a Resources JSON file, groups the questions by type, and hands
 * out runs of consecutive questions from a random start. Each question's answers arrive with the
 * correct one in slot a, which is then swapped into a random slot whose index is stored.
 * GetQuestions returns copies, so callers cannot change the cached bank. Access goes through the
 * lazily created Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestionManager {

    static QuestionManager _instance;
    /// <summary>
    /// Question lists keyed by type, filled by ReadQuestion and kept for the life of this instance.
    /// </summary>
    Dictionary<string, List<QuestionBean>> questionContexts = new Dictionary<string, List<QuestionBean>>();
	public QuestionManager () {
	}

    public List<QuestionBean>GetQuestions(string questionType, int questionCount){
        // The bank loads on first use; if the file yields no questions the dictionary stays empty
        // and every call reads the file again.
        if (questionContexts.Count == 0) {
            ReadQuestion();
        }
        List<QuestionBean> questionBeans = null;
        if (questionContexts.TryGetValue(questionType, out questionBeans)) {            
            List<QuestionBean> tQuestionBean = new List<QuestionBean>();
            // Integer Random.Range excludes the upper bound, so the start is 0 to Count-1.
            int startIndex = Random.Range(0,questionBeans.Count);

            // Rerolls the start up to questionCount times while the run would pass the end; the >=
            // test also treats a run ending exactly at the last item as too long.
            if (startIndex + questionCount >= questionBeans.Count) {
                for (int i = 0; i < questionCount; i++) {
                    if (startIndex + questionCount >= questionBeans.Count) {
                        startIndex = Random.Range(0, questionBeans.Count);
                    }                    
                }
            }
            // If rerolling did not help, the run is pinned to the end. Example: 10 questions, 3
            // wanted, start 8 becomes 7 and items 7, 8, 9 are returned. If questionCount exceeds
            // the list size, the start goes negative and indexing throws.
            if (startIndex + questionCount >= questionBeans.Count) {
                startIndex = questionBeans.Count - questionCount;
            }
            for (int i = startIndex; i < startIndex+questionCount; i++) {
                tQuestionBean.Add(CloneQuestion(questionBeans[i]));                
            }
            return tQuestionBean;
        }
        // An unknown type returns null, because TryGetValue leaves the list null.
        return questionBeans;
    }

    QuestionBean CloneQuestion(QuestionBean questionBean) {
        QuestionBean tQuestionBean = new QuestionBean();
        tQuestionBean.questionType = questionBean.questionType;
        tQuestionBean.questionContext = questionBean.questionContext;
        // The answer array is copied as well, so reordering a returned question's answers leaves
        // the bank intact.
        tQuestionBean.answerContexts = new string[questionBean.answerContexts.Length];
        for (int i = 0; i < tQuestionBean.answerContexts.Length; i++) {
            tQuestionBean.answerContexts[i] = questionBean.answerContexts[i];
        }
        tQuestionBean.countdownTime = questionBean.countdownTime;
        tQuestionBean.correctAnswerIndex = questionBean.correctAnswerIndex;
        tQuestionBean.questionAnnotation = questionBean.questionAnnotation;
        tQuestionBean.questionLevel = questionBean.questionLevel;
        return tQuestionBean;

    }

    void ReadQuestion() {
        TextAsset tTextAsset = (TextAsset)Resources.Load("File/Question");
        Joker.JokerJson.JsonObject tJsonObject = (Joker.JokerJson.JsonObject)Joker.JokerJson.JokerJson.DeserializeObject(tTextAsset.text);
        Joker.JokerJson.JsonArray tJsonArray = (Joker.JokerJson.JsonArray)tJsonObject["questions"];

        // Characters of the question plus all four answers, reset for each question; 80 characters
        // give 80/8 + 15 = 25 seconds of countdown.
        int tDealingQuestionContextCount = 0;
        for (int i = 0, tQuestionCount = tJsonArray.Count; i < tQuestionCount; i++) {
            Joker.JokerJson.JsonObject tJsonQuestion = (Joker.JokerJson.JsonObject)tJsonArray[i];
            QuestionBean tQuestionBean = new QuestionBean();
            tDealingQuestionContextCount = 0;
            tQuestionBean.questionType = (string)tJsonQuestion["type"];
            tQuestionBean.questionContext = (string)tJsonQuestion["question"];
            tDealingQuestionContextCount += tQuestionBean.questionContext.Length;
            tQuestionBean.answerContexts = new string[4];
            tQuestionBean.answerContexts[0] = (string)tJsonQuestion["a"];
            tDealingQuestionContextCount += tQuestionBean.answerContexts[0].Length;
            tQuestionBean.answerContexts[1] = (string)tJsonQuestion["b"];
            tDealingQuestionContextCount += tQuestionBean.answerContexts[1].Length;
            tQuestionBean.answerContexts[2] = (string)tJsonQuestion["c"];
            tDealingQuestionContextCount += tQuestionBean.answerContexts[2].Length;
            tQuestionBean.answerContexts[3] = (string)tJsonQuestion["d"];
            tDealingQuestionContextCount += tQuestionBean.answerContexts[3].Length;
            tQuestionBean.countdownTime = ToolManager.GetCountdown(tDealingQuestionContextCount);
            tQuestionBean.correctAnswerIndex = 0;
            tQuestionBean.questionAnnotation = (string)tJsonQuestion["annotation"];
            tQuestionBean.questionLevel = System.Convert.ToInt32(tJsonQuestion["level"]);


            // The source file puts the correct answer in a. With answerIndex 2, a moves to slot 2,
            // c moves to slot 0 and correctAnswerIndex becomes 2; with 0 the order is unchanged.
            // The swap happens once at load, so a question keeps its layout while the bank stays
            // cached.
            int answerIndex = Random.Range(0, tQuestionBean.answerContexts.Length);
            string correctAnswer = tQuestionBean.answerContexts[0];
            string targetAnswer = tQuestionBean.answerContexts[answerIndex];            
            tQuestionBean.answerContexts[0] = targetAnswer;
            tQuestionBean.answerContexts[answerIndex] = correctAnswer;
            tQuestionBean.correctAnswerIndex = answerIndex;
            AddQuestion(tQuestionBean);
        }
    }

    void AddQuestion(QuestionBean questionBean) {
        List<QuestionBean> tmp_QuestionBeans = null;
        if (questionContexts.TryGetValue(questionBean.questionType, out tmp_QuestionBeans)) {
            tmp_QuestionBeans.Add(questionBean);
        }
        else {
            tmp_QuestionBeans = new List<QuestionBean>();
            tmp_QuestionBeans.Add(questionBean);
            questionContexts.Add(questionBean.questionType, tmp_QuestionBeans);
        }
    }

    /// <summary>
    /// Loads File/ plus the name from Resources and parses it as a JSON object; ReadQuestion builds
    /// its own path instead.
    /// </summary>
    public Joker.JokerJson.JsonObject ReadFile( string fileName) {
        string filePath = GetFilePath(fileName);
        TextAsset textAsset = Resources.Load(filePath, typeof(TextAsset)) as TextAsset;
        return (Joker.JokerJson.JsonObject)Joker.JokerJson.JokerJson.DeserializeObject(textAsset.text);
    }

    public string GetFilePath(string fileName) {
        return "File/" + fileName;
    }

    public static QuestionManager Instance {
        get {
            if (_instance == null) {
                _instance = new QuestionManager ();
            }
            return _instance;
        }
    }
}
