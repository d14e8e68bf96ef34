/*
 * Holds one sprint of a user story, linked by UserStoryId, with its start and demo dates, team
 * roles, and the day counts and progress values shown on the sprint page.
 */
using System;

namespace fKanban.Model
{
    /// <summary>
    /// 演进迭代周期，从StartDate到DemoDate
    /// </summary>
    public class SprintEntity
    {
        public int Id { get; set; }
        public int UserStoryId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DemoDate { get; set; }
        public string ProductManager { get; set; }
        public string ScrumMaster { get; set; }
        public string TestManager { get; set; }

        /// <summary>
        /// 页面显示用：已过天数、剩余天数及进度
        /// </summary>
        public int DatePassed { get; set; }
        public int DateLeft { get; set; }
        public string Progress { get; set; }
        public int ProgressValue { get; set; }
        /// <summary>
        /// The tests expect a 10-day sprint on its third day to show ProgressValue 30 and
        /// ProgressLength 90.
        /// </summary>
        public int ProgressLength { get; set; }

        public SprintEntity()
        {
        }

        public SprintEntity(int id)
        {
            this.Id = id;
        }
    }
}
