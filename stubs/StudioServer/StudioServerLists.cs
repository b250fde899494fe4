// Stand-in for the Studio server: the signed-in user's lists of projects and sessions, and deleting a project, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace StudioServer
{
	/// <summary>
	/// GetProjectsOwned and GetProjectsJoined answer, in MirilixCollaborationResponseXml, &lt;Projects&gt; of &lt;Project ID
	/// Name Owner Created/&gt;: the projects the user owns, and those he is a member of without owning them.
	/// GetProjectSessions answers &lt;Sessions&gt; of &lt;Session ID Name Host Finished/&gt; for the sessions held in a project
	/// (to its members), GetUserSessions the same for the sessions the user hosts or has attended. DeleteProject
	/// deletes a project for its owner.
	/// </summary>
	public partial class StudioServerHost
	{
		/// <summary>
		/// Creates a session named pName hosted by pHost, held in the project pProjectId (in none when null); gives back
		/// its public id.
		/// </summary>
		public string AddSession(string pHost, string pName, string pProjectId)
		{
			var session = new Session { Id = NewPublicId(), Name = pName, Host = m_oAccounts[pHost], ProjectId = pProjectId };
			session.Rights[pHost] = new HashSet<int> { FullControl };
			m_oSessions[session.Id] = session;
			return session.Id;
		}

		private void MapLists()
		{
			Operation("GetProjectsOwned", request => WithUser(request, account => Projects(p => p.Owner.Equals(account.Email, StringComparison.OrdinalIgnoreCase))));
			Operation("GetProjectsJoined", request => WithUser(request, account =>
				Projects(p => !p.Owner.Equals(account.Email, StringComparison.OrdinalIgnoreCase) && p.Members.Contains(account.Email))));
			Operation("GetProjectSessions", request => WithProject(request, (account, project) =>
				Xml(new XElement("Sessions", m_oSessions.Values.Where(s => s.ProjectId == project.Id).Select(Describe)))));
			Operation("GetUserSessions", request => WithUser(request, account =>
				Xml(new XElement("Sessions", m_oSessions.Values.Where(s => s.Host == account || Attended(s, account)).Select(Describe)))));
			Operation("DeleteProject", request => WithProject(request, (account, project) =>
			{
				if (!project.Owner.Equals(account.Email, StringComparison.OrdinalIgnoreCase))
					return Error(ErrorNotAllowed);
				m_oProjects.TryRemove(project.Id, out _);
				return Answer(null);
			}));
		}

		private IResult Projects(Func<Project, bool> pWhich)
		{
			var projects = new XElement("Projects");
			foreach (Project project in m_oProjects.Values)
			{
				lock (project)
				{
					if (pWhich(project))
						projects.Add(new XElement("Project", new XAttribute("ID", project.Id), new XAttribute("Name", project.Name),
							new XAttribute("Owner", project.Owner), new XAttribute("Created", project.Created)));
				}
			}
			return Xml(projects);
		}

		private static bool Attended(Session pSession, Account pAccount)
		{
			lock (pSession)
				return pSession.Attendees.Any(a => a.Account == pAccount);
		}

		private static XElement Describe(Session pSession)
		{
			return new XElement("Session", new XAttribute("ID", pSession.Id), new XAttribute("Name", pSession.Name),
				new XAttribute("Host", pSession.Host.Email), new XAttribute("Finished", pSession.Finished));
		}
	}
}
