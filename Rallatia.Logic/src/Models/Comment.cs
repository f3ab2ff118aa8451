using System;

namespace Rallatia.Logic.Models
{
    /// <summary>
    /// Forum comment; a reply names its parent in ParentCommentId. ApplicationUser is the app user
    /// who posted it, User the back-office user.
    /// </summary>
    public class Comment : ModelBase
    {
        public string ApplicationId { get; set; }

        public string ParentCommentId { get; set; }

        public string TypeId { get; set; }

        public Type Type { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }

        public bool IsPublished { get; set; }

        public DateTime CreatedAt { get; set; }

        public User ApplicationUser { get; set; }

        public User User { get; set; }
    }
}
